/*
 * The services are built directly, without the app, against a test backend started once per class.
 * Api assembles an ApiClientService and can switch it to the APIM route, a wrong password or an
 * address where nothing listens. Each test checks the lists, search counts, vehicle modules and
 * access outcomes the services turn the backend's answers into. The tests also check which
 * failures give null and which throw.
 */
using System.Net;
using System.Net.Sockets;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Details;
using Cynolin.AutoDb.Models.App.VehicleSearch;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Fahrzeug;
using Cynolin.AutoDb.Services.VehicleSearch;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>
/// Starts the backend stand-in once on a free loopback port.
/// </summary>
public sealed class BackendFixture : IAsyncLifetime
{
    public WebApplication Server { get; private set; }
    public string Url { get; private set; }

    public async Task InitializeAsync()
    {
        // Port 0 lets the operating system choose a free port, so parallel runs do not collide.
        Server = Backend.Program.Build(["--urls", "http://127.0.0.1:0"]);
        await Server.StartAsync();
        // Server.Urls holds the real bound address only after StartAsync. The trailing slash lets
        // relative paths such as "assets/" be appended directly.
        Url = Server.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await Server.DisposeAsync();
}

/// <summary>
/// The services' backend calls against the stand-in: lists, search, vehicle modules, access and offline.
/// </summary>
public class BackendServicesTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    /// <summary>
    /// A connectivity object of its own, online from the start, handed to every ApiClientService.
    /// PlatformStandIn is not needed for these tests.
    /// </summary>
    private readonly StandInConnectivity _connectivity = new();
    private static readonly IOptions<BackendSettings> Cache = Options.Create(new BackendSettings { CacheLifeTimeHours = 1 });

    /// <summary>
    /// User, password and subscription key come from the backend's own configuration, so they match
    /// unless passwort overrides the password.
    /// </summary>
    private ApiClientService Api(bool apim = false, string passwort = null, string url = null) => new(Options.Create(new BackendSettings
    {
        UseApim = apim,
        Apil = new ApilSettings
        {
            Url = url ?? backend.Url, User = backend.Server.Configuration["Apil:User"],
            Password = passwort ?? backend.Server.Configuration["Apil:Password"]
        },
        Apim = new ApimSettings { Url = backend.Url + "apim/", SubscriptionKey = backend.Server.Configuration["Apim:SubscriptionKey"] }
    }), NullLogger<ApiClientService>.Instance, _connectivity);

    /// <summary>
    /// Image URLs are joined from these pieces. For a make: Url + MarkeImageSettings +
    /// MarkeImagePath + slug + ".jpeg" gives "…/assets/w_200/marken/alvaro.jpeg".
    /// </summary>
    private AssetUrlService Assets => new(Options.Create(new AssetSettings
    {
        Url = backend.Url + "assets/", FahrzeugImageSettings = "w_", FahrzeugImageWidthPreview = "400",
        FahrzeugImageWidthDetail = "1200", FahrzeugImagePath = "/fahrzeuge/", FahrzeugImage360Path = "360/",
        MarkeImageSettings = "w_200", MarkeImagePath = "/marken/", CrashtestImageSettings = "w_800",
        CrashtestImagePath = "/crashtest/", PdfPath = "pdf/", PdfPathGwInfo = "pdf-gw/"
    }));

    /// <summary>
    /// The suggested list follows the order of these slugs, not the alphabet: Corvin comes before
    /// Alvaro.
    /// </summary>
    private MarkeService Marken(IApiClientService api) =>
        new(api, Assets, Cache, Options.Create(new GeneralSettings { SuggestedMarkenSlugs = ["corvin", "alvaro"] }));

    [Fact]
    public async Task Marken_Baureihen_Generationen_AlleUndAktuelle()
    {
        var api = Api();
        var marken = Marken(api);
        // With false, the list holds a leading "Alle Marken" entry and Dalmont; with true, Dalmont
        // is left out. So alle[1] is Alvaro and alle[3] is Corvin.
        var alle = await marken.FetchMarken(false);
        Assert.Equal(new[] { "Alle Marken", "Alvaro", "Brenner", "Corvin", "Dalmont" }, alle.Select(m => m.Bezeichnung));
        Assert.Equal(backend.Url + "assets/w_200/marken/alvaro.jpeg", alle[1].ImageUrl);
        Assert.DoesNotContain(await marken.FetchMarken(true), m => m.Bezeichnung == "Dalmont");
        Assert.Equal(new[] { "Corvin", "Alvaro", "Alle zeigen" }, (await marken.FetchSuggestedMarken()).Select(m => m.Bezeichnung));

        var baureiheService = new BaureiheService(api, Cache);
        // baureihen[1] is Lumen, because index 0 is the "Alle Baureihen" entry.
        var baureihen = await baureiheService.FetchBaureihen(alle[1], true);
        Assert.Equal(new[] { "Alle Baureihen", "Lumen", "Volta" }, baureihen.Select(b => b.Bezeichnung));
        var generationen = new BaureiheGenerationService(api, Cache);
        Assert.Equal(new[] { "Alle Baureihengenerationen", "Lumen II", "Lumen I" },
            (await generationen.FetchBaureiheGeneration(alle[1], baureihen[1], false)).Select(g => g.Bezeichnung));
        // With true, the Lumen list has two entries, one fewer than the three it has with false.
        Assert.Equal(2, (await generationen.FetchBaureiheGeneration(alle[1], baureihen[1], true)).Count);
        // A make or series the backend does not know gives no list, not the previous one.
        Assert.Null(await baureiheService.FetchBaureihen(new() { MarkeSlug = "unbekannt" }, true));
        Assert.Null(await generationen.FetchBaureiheGeneration(alle[1], new() { BaureiheSlug = "unbekannt" }, true));

        // A fresh service instance, so Tessa is fetched by slug, not served from the other
        // instance's cache.
        var tessa = await new BaureiheService(api, Cache).FetchBaureihe("corvin", "tessa");
        Assert.False(tessa.IstAktuell);
        Assert.Equal("Tessa (T1)", (await generationen.FetchBaureiheGeneration(alle[3], tessa, false))[1].Bezeichnung);
    }

    [Fact]
    public async Task Suche_SchadstoffklassenNurNeuwagenFreitext_OhneTrefferNull()
    {
        var suche = new VehicleSearchService(Api());
        var filter = await suche.FetchSuchfilter();
        // The filter values begin with the "Alle Schadstoffklassen" entry, ahead of the classes
        // from the backend.
        Assert.Equal(new[] { "Alle Schadstoffklassen", "Euro 6e", "Euro 6b", "Euro 5", "Euro 4" }, filter.SchadstoffklassenWerte);

        Assert.Equal(7, await suche.FetchAnzahlFahrzeuge(new VehicleSearchFahrzeugdatenModel { NurNeuwagen = true }));
        Assert.Equal(3, await suche.FetchAnzahlFahrzeuge(new VehicleSearchFahrzeugdatenModel { Freitext = "lumen" }));
        // A HSN/TSN pair without hits gives null, not an empty list.
        Assert.Null(await suche.FetchVariantenMitFahrzeuge(new VehicleSearchHsnTsnModel { Hsn = "7101", Tsn = "zzz" }));
    }

    [Fact]
    public async Task Fahrzeug_MitAllenModulen_UnbekannteIdNull()
    {
        var service = new FahrzeugService(Api(), Assets);
        // FetchFahrzeugBaseData fills details, make, images and road test. The other modules stay
        // unloaded until FetchRemainingData below fills them on the same object.
        var auto = await service.FetchFahrzeugBaseData(1001);
        Assert.Equal("Alvaro Lumen 1.0 T Basis", auto.Details.Eckdaten.Fahrzeug);
        Assert.EndsWith("/marken/alvaro.jpeg", auto.Marke.ImageUrl);
        Assert.EndsWith("/360/alvaro-lumen-9-front.jpg", auto.Assets.ImageUrl360);
        var test = Assert.Single(auto.Autotest);
        Assert.Equal("2,0", test.Autokosten);

        await service.FetchRemainingData(auto);
        // The tuple compares monthly cost and cost per kilometre in one assertion.
        Assert.Equal(("441", "35,3"), (auto.Kosten.KostenLaufzeit.ProMonat, auto.Kosten.KostenLaufzeit.ProKilometer));
        Assert.Contains(auto.TechnischeDatenGruppen.SelectMany(g => g.TechnischeDaten), d => d.Name == "HSN/TSN" && d.Wert == "7101/ALX");
        Assert.Equal(1001, Assert.Single(auto.Ecotest).KfzId);
        Assert.EndsWith("/w_800/crashtest/alvaro-lumen-ii-front", auto.Crashtest.WeitereBilder[0].ImageUrl);
        Assert.Equal(3, auto.PannenUndMaengel.Statistik.Pannenkennziffern.Count);
        Assert.Equal("Fahrzeuge mit 1.0 T & 1.5 T", Assert.Single(auto.Rueckrufe.Rueckrufe).Varianteneingrenzung);
        Assert.Equal("Bildschirm startet \"schwarz\" neu.", auto.Maengel[1].Beschreibung);
        Assert.Equal(3, auto.Gebrauchtwageninfo.Charakterisierung.Staerken.Count);
        Assert.Equal("Markteinführung", auto.Gebrauchtwageninfo.Modellgeschichte[0].AenderungArt);
        // An unknown id gives null both through the service and through a raw GetAsync call.
        Assert.Null(await service.FetchFahrzeugBaseData(999));
        Assert.Null(await Api().GetAsync<DetailsResult>("fahrzeugdaten/fahrzeuge/details", "999"));
        // A road test with grades but no test object still loads.
        Assert.Null(Assert.Single((await service.FetchFahrzeugBaseData(1009)).Autotest).TestObjekt);
    }

    [Fact]
    public async Task Zugang_ApimFalschesPasswortUndServerWeg()
    {
        // Five entries over the APIM route: four makes plus "Alle Marken", the same as the direct
        // route.
        Assert.Equal(5, (await Marken(Api(apim: true)).FetchMarken(false)).Count);
        // Rejected credentials come back as null, not as an exception.
        Assert.Null(await Marken(Api(passwort: "falsch")).FetchMarken(false));
        Assert.Null(await Marken(Api(passwort: "falsch")).FetchSuggestedMarken());

        // Binding port 0 yields a free port. Stopping the listener leaves nothing listening there,
        // so the connection is refused.
        var frei = new TcpListener(IPAddress.Loopback, 0);
        frei.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)frei.LocalEndpoint).Port}/";
        frei.Stop();
        // A refused connection throws InternetException while _connectivity still reports
        // Internet, unlike the wrong password, which gives null.
        await Assert.ThrowsAsync<InternetException>(() => Marken(Api(url: url)).FetchMarken(false));
    }
}
