/*
 * Drives the vehicle detail page and its 360° view through the app's own view models and commands,
 * against the shared backend fixture, and checks what the user would see. Oeffne starts one app
 * per test on first use, so later calls in the same test reuse it. It then navigates to the detail
 * page with a bare id and waits until loading is done. Waehle opens the module picker and chooses
 * a module. Popup reads the view model of whichever popup is on top. Device actions such as share,
 * mail, launcher and alerts are checked through the requests that PlatformStandIn records. Dispose
 * clears the static Mopups stack so no popup leaks into the next test.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Cynolin.AutoDb.App.Controls;
using Cynolin.AutoDb.App.Pages.ComparisonPage;
using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using Cynolin.AutoDb.App.Pages.VehicleDetailPage.Popups;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;
using Cynolin.AutoDb.App.ViewModels.VrPage;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Storage;
using Cynolin.AutoDb.ViewModels.MainPage;
using Mopups.Services;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>
/// Vehicle detail (by id or by model, modules, parking, options, PDFs, offline) and the 360° view through the app.
/// </summary>
[Collection(nameof(SpeicherCollection))]
public class DetailJobsTests(BackendFixture backend) : IClassFixture<BackendFixture>, IDisposable
{
    /// <summary>
    /// Each test instance gets its own directory as the phone's storage, a fresh GUID in "N" format
    /// under the temp folder, so stored cars and settings never carry over between tests.
    /// </summary>
    private readonly string _phone = Path.Combine(Path.GetTempPath(), "autodb-tests", Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Stays null until the first Oeffne call; every later call in the same test reuses this app,
    /// and with it the same view models and storage.
    /// </summary>
    private PhoneApp _app;

    /// <summary>
    /// MopupService.Instance is static and outlives the test, so any popup a test leaves open is
    /// popped here.
    /// </summary>
    public void Dispose()
    {
        while (MopupService.Instance.PopupStack.Count > 0) MopupService.Instance.PopAsync();
    }

    /// <summary>
    /// Opens the vehicle as the result page does (its id under "Fahrzeuge") and waits for all its data;
    /// the first call starts the app.
    /// </summary>
    private async Task<VehicleDetailPageViewModel> Oeffne(int id)
    {
        // Only on the first call: a fresh storage directory means the app opens on the
        // walkthrough, which is left through its BackToMain command before any navigation.
        if (_app == null)
        {
            _app = PhoneApp.Start(_phone, backend.Url);
            _app.ViewModel<InfoPageViewModel>().BackToMainCommand.Execute(null);
            await PhoneApp.Until(() => _app.Page.BindingContext is MainPageViewModel);
        }
        // Only Id is set on the Fahrzeuge, so everything else the page shows has to be fetched
        // from the backend.
        await Shell.Current.GoToAsync("VehicleDetailPage", new Dictionary<string, object> { ["Fahrzeuge"] = new Fahrzeuge { Id = id } });
        var detail = _app.ViewModel<VehicleDetailPageViewModel>();
        // The model is marked loaded before the view model has shown its sections; its own flag follows them.
        var alleAbschnitte = typeof(VehicleDetailPageViewModel).GetField("_fullyLoaded", BindingFlags.NonPublic | BindingFlags.Instance)!;
        // Both conditions must hold. The private flag is found by name, so renaming that field
        // makes GetField return null and this line fail at run time, not at compile time.
        await PhoneApp.Until(() => (bool)alleAbschnitte.GetValue(detail)! && !detail.SpinnerVisible);
        return detail;
    }

    /// <summary>
    /// Takes the last entry of the popup stack, the one on top. It throws if the stack is empty or
    /// if that popup's BindingContext is not a T.
    /// </summary>
    private static T Popup<T>() => (T)MopupService.Instance.PopupStack[^1].BindingContext;

    /// <summary>Taps the module field, waits for the popup and picks the module as its list does.</summary>
    private static async Task<FahrzeugdatenAuswahlPopupViewModel> Waehle(VehicleDetailPageViewModel detail, string modul)
    {
        // Expects no other popup to be open: the wait below is for exactly one entry on the stack.
        detail.FahrzeugdatenAuswahlPopupCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
        var popup = Popup<FahrzeugdatenAuswahlPopupViewModel>();
        // Single throws if no module or more than one module has this name. The selection is set
        // before InheritCommand runs, the same order the list uses.
        popup.SelectedModule = popup.ListModules.Single(m => m.Name == modul);
        popup.InheritCommand.Execute(null);
        return popup;
    }

    [Fact]
    public async Task FahrzeugPerId_BilderModuleParken_UndZuletztAngesehen()
    {
        var detail = await Oeffne(1001);
        // Car 1001 has three images, which puts the page in multi-image mode.
        Assert.True(detail.MultiImageMode);
        Assert.Equal(3, detail.Fahrzeug.Assets.ImageUrls.Count);
        Assert.Equal(1001, detail.Autotests.LoadedAutotest.KfzId);
        // The tapped URL is the second image, so the large view should show the rear picture, not
        // the first one.
        detail.LargeViewCommand.Execute(detail.Fahrzeug.Assets.ImageUrls[1].Url);
        Assert.IsType<ImageLargeViewPopup>(MopupService.Instance.PopupStack.Single());
        Assert.EndsWith("alvaro-lumen-2-heck.jpg", detail.VehicleImgLargeViewUrl);
        // The large view has to be closed first, because Waehle waits for the popup count to be
        // exactly one.
        await MopupService.Instance.PopAsync();

        var popup = await Waehle(detail, "Technische Daten");
        // Car 1001 has data for every module, so none of them is greyed out.
        Assert.All(popup.ListModules, m => Assert.True(m.Enabled));
        await PhoneApp.Until(() => detail.DisplayState.TechnischeDaten && detail.TechnischeDatenListe?.Count > 0);
        // Choosing a module switches the view away from the general data and closes the picker.
        Assert.False(detail.DisplayState.Allgemeinedaten || MopupService.Instance.PopupStack.Any());

        detail.ParkCommand.Execute(null);
        // Parking and then removing the car flips the two flags in turn, and nothing ends up
        // stored as parked.
        Assert.True(detail.IsParked);
        detail.RemoveCarCommand.Execute(null);
        Assert.True(detail.IsNotParked);

        detail.BackToMainCommand.Execute(null);
        // Back on the main page, the car counts as viewed once, and because it was removed it is
        // not among the parked cars.
        await PhoneApp.Until(() => _app.Page.BindingContext is MainPageViewModel { LastViewedCars.Count: 1, ParkedCars.Count: 0 });
        Assert.Equal(1001, _app.ViewModel<MainPageViewModel>().LastViewedCars[0].Fahrzeug.Id);
    }

    [Fact]
    public async Task ZuletztAngesehenNachNeustart_Offline_ErneutLadenZeigtFahrzeugUndReichweite()
    {
        // Opening car 1004 stores it as last viewed in this test's directory. The second Start
        // below reuses that directory, so it lands straight on the main page with the car listed.
        await Oeffne(1004);
        var app = PhoneApp.Start(_phone, backend.Url);
        var main = app.ViewModel<MainPageViewModel>();
        await PhoneApp.Until(() => main.LastViewedCars?.Count == 1);
        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.None;
        main.LastViewedCars[0].ShowCarCommand.Execute(main.LastViewedCars[0].Fahrzeug);
        await PhoneApp.Until(() => app.Page.BindingContext is VehicleDetailPageViewModel { OfflineVisible: true, SpinnerVisible: false });

        var detail = app.ViewModel<VehicleDetailPageViewModel>();
        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.Internet;
        // Called directly once the network is back, standing in for the offline view's reload
        // button.
        await detail.RecoverAfterInternetException();
        Assert.False(detail.OfflineVisible);
        Assert.Equal(3, detail.Fahrzeug.Assets.ImageUrls.Count);
        // The 360° entry appears again once the full vehicle data has loaded.
        Assert.True(detail.VrVisible);

        await Waehle(detail, "Technische Daten");
        await PhoneApp.Until(() => detail.VisibleReichweitenrechner);
        // The range calculator only becomes visible after the technical data loads; 1004 reports
        // 420 km of electric range.
        Assert.Equal(420, detail.ReichweiteElektrisch);
        detail.ReichweitenrechnerCommand.Execute(null);
        // Single also proves the module picker closed after the choice, leaving the calculator as
        // the only popup.
        Assert.IsType<ReichweitenrechnerPopup>(MopupService.Instance.PopupStack.Single());
    }

    [Fact]
    public async Task FahrzeugOhneModule_LeereGesperrt_EinBild_Kein360()
    {
        var detail = await Oeffne(1010);
        // Car 1010 has a single image, so the page shows one image URL instead of the image list.
        Assert.True(detail.SingleImageMode);
        Assert.EndsWith("dalmont-rondo-1-front.jpg", detail.SingleImageUrl);
        Assert.False(detail.VrVisible);

        var popup = await Waehle(detail, "Ecotest");
        // The modules with no data are listed as disabled, in list order. Ecotest, the module just
        // picked, is one of them.
        Assert.Equal(["Gebrauchtwageninfo", "Ecotest", "Laufende Kosten", "Crashtest"],
            popup.ListModules.Where(m => !m.Enabled).Select(m => m.Name));
        // Picking a disabled module leaves the picker open, so the same popup can be used again
        // below.
        Assert.Single(MopupService.Instance.PopupStack);

        popup.SelectedModule = popup.ListModules.Single(m => m.Name == "Rückrufe & Mängel");
        popup.InheritCommand.Execute(null);
        await PhoneApp.Until(() => detail.DisplayState.PannenMaengelUndRueckrufe);
        // The module opens even with no content: recalls, defects and breakdown statistics are all
        // hidden.
        Assert.True(detail.PanneRueckruf is { RecallsNotVisible: true, MaengelNotVisible: true, PannenStatistikVisible: false });
    }

    [Fact]
    public async Task OhneEigenenAutotest_AehnlicherTestOeffnetGetestetesFahrzeug()
    {
        var detail = await Oeffne(1002);
        // Car 1002 has no test of its own, only similar tested cars, ordered by KfzId here.
        Assert.Null(detail.Autotests.LoadedAutotest);
        Assert.Equal([1001, 1003], detail.Autotests.SimilarAutotests.Select(t => t.KfzId));
        // The last similar entry is the one that reports not being non-last.
        Assert.False(detail.Autotests.SimilarAutotests[^1].IsNotLast);

        detail.GoToCarDetailsCommand.Execute(1001);
        // The command navigates to a new detail page for 1001, whose own test then loads.
        await PhoneApp.Until(() => _app.Page.BindingContext is VehicleDetailPageViewModel { Autotests.LoadedAutotest.KfzId: 1001 });
        Assert.Equal(1001, _app.ViewModel<VehicleDetailPageViewModel>().Fahrzeug.Id);
        var zuletzt = await _app.MauiApp.Services.GetRequiredService<ILastViewedCarsService>().LastViewedCars();
        // The service lists the newest car first: 1001, opened second, comes before 1002.
        Assert.Equal([1001, 1002], zuletzt.Select(f => f.Id));
    }

    [Fact]
    public async Task AutotestOhneZielgruppenFazitOderTestobjekt_UrteilAlsTextOhneFazit()
    {
        var detail = await Oeffne(1007);
        Assert.Equal(1007, detail.Autotests.LoadedAutotest.KfzId);
        // Without a target-group conclusion, the verdict is shown as a label: the target-group
        // button and the conclusion stay hidden.
        Assert.True(detail.Autotests is { UrteilVisible: true, TestergebnisZielgruppencheckBtnVisible: false, TestergebnisLabelVisible: true, FazitVisible: false });

        // A second Oeffne in the same test reuses the running app and just navigates to another
        // car.
        detail = await Oeffne(1009);
        Assert.Equal(1009, detail.Autotests.LoadedAutotest.KfzId);
        Assert.Null(detail.Autotests.LoadedAutotest.TestObjekt);
    }

    [Fact]
    public void FahrzeugInformationButton_BefehlNachDemBau_TippenFuehrtIhnAus()
    {
        object erhalten = null;
        // Built without a running app. The command is set only after construction, which checks
        // that the tap gesture picks up a command added later.
        var knopf = new FahrzeugInformationButton { BindingContext = 1001 };
        knopf.SetValue(FahrzeugInformationButton.Command, new Command(p => erhalten = p));
        var tippen = (TapGestureRecognizer)knopf.Content.GestureRecognizers.Single();
        // The value that reaches the command is the button's BindingContext, 1001.
        tippen.Command.Execute(tippen.CommandParameter);
        Assert.Equal(1001, erhalten);
    }

    [Fact]
    public async Task ParkenBeiVierBelegten_HinweisUndZumVergleich()
    {
        var detail = await Oeffne(1001);
        var parkplatz = _app.MauiApp.Services.GetRequiredService<IParkingSpotService>();
        // Filling four slots straight through the service, bypassing the page, fills the parking
        // area completely before the tap.
        foreach (var id in new[] { 1002, 1003, 1004, 1005 }) await parkplatz.AddCar(id);

        // With no slot free, parking shows an alert and goes to the comparison page instead of
        // parking the car.
        await _app.Tippe<ComparisonPageViewModel>(detail.ParkCommand);
        Assert.IsType<ComparisonPage>(_app.Page);
        Assert.False(detail.IsParked);
        Assert.Equal("MAXIMUM ERREICHT", PlatformStandIn.Requests.Last(r => r.Kind == "Alert").Target);
    }

    [Fact]
    public async Task Optionen_TeilenUndMail_PdfsAusDemCacheGeoeffnet()
    {
        var detail = await Oeffne(1001);
        // Later checks look only at requests recorded after this point, so requests from opening
        // the page are ignored.
        var vorher = PlatformStandIn.Requests.Count;
        detail.OptionsCommand.Execute(null);
        Popup<OptionsPopupViewModel>().ShareUriCommand.Execute(null);
        // Each options action closes the popup. Waiting for an empty stack lets the options popup
        // open again cleanly.
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 0);
        detail.OptionsCommand.Execute(null);
        Popup<OptionsPopupViewModel>().DefectReportCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 0);
        detail.AutotestPdfTestberichtCommand.Execute(null);
        // Three new requests are expected: share, mail and the opened test report PDF.
        await PhoneApp.Until(() => PlatformStandIn.Requests.Count == vorher + 3);
        await Waehle(detail, "Gebrauchtwageninfo");
        // The used-car info PDF link is only known after that module's data loads.
        await PhoneApp.Until(() => detail.Gebrauchtwageninfo.PdfUrl != null);
        detail.GebrauchtwageninfoPdfCommand.Execute(null);
        await PhoneApp.Until(() => PlatformStandIn.Requests.Count == vorher + 4);

        var cache = FileSystem.CacheDirectory;
        // The PDFs are opened from files saved in the app's cache directory, not from their web
        // URLs.
        Assert.Equal([
            ("Share", "https://www.autoclub.example/rund-ums-fahrzeug/autokatalog/marken-modelle/alvaro/lumen/lumen-ii/1001/"),
            ("Email", "feedback@autoclub.example"),
            ("Launcher", Path.Combine(cache, "autotest-alvaro-lumen-1001.pdf")),
            ("Launcher", Path.Combine(cache, "gw-alvaro-lumen-ii.pdf"))
        ], PlatformStandIn.Requests.Skip(vorher).Select(r => (r.Kind, r.Target)));
        // The saved file really holds the downloaded PDF, since its text starts with the PDF
        // header.
        Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(cache, "gw-alvaro-lumen-ii.pdf")));

        // A PDF the server lacks is neither saved nor opened; one that can't be reached shows the offline view.
        detail.Gebrauchtwageninfo.PdfUrl = backend.Url + "assets/pdf-gw/fehlt.pdf";
        detail.GebrauchtwageninfoPdfCommand.Execute(null);
        // Binding to port 0 makes the OS pick a free loopback port. After Stop nothing listens on
        // it, so the download gets its connection refused.
        var frei = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        frei.Start();
        detail.Gebrauchtwageninfo.PdfUrl = $"http://127.0.0.1:{((System.Net.IPEndPoint)frei.LocalEndpoint).Port}/weg.pdf";
        frei.Stop();
        detail.GebrauchtwageninfoPdfCommand.Execute(null);
        await PhoneApp.Until(() => detail.OfflineVisible);
        // Neither failed download added a request, so nothing was launched.
        Assert.Equal(vorher + 4, PlatformStandIn.Requests.Count);
        // The file the server lacks was not written to the cache.
        Assert.False(File.Exists(Path.Combine(cache, "fehlt.pdf")));
    }

    [Fact]
    public async Task Ansicht360_PanoramaMitSeinenDateienAusDemPaket_SchliessenZurueck()
    {
        var detail = await Oeffne(1001);
        Assert.True(detail.VrVisible);
        detail.ShowVrCommand.Execute(null);
        // The 360° view opens as its own page with its own view model.
        await PhoneApp.Until(() => _app.Page.BindingContext is VrPageViewModel);

        var vr = _app.ViewModel<VrPageViewModel>();
        Assert.Contains($"ImagePanorama('{detail.Fahrzeug.Assets.ImageUrl360}')", vr.WebViewSource);
        // Collects every src and href value in the HTML, in document order.
        var dateien = Regex.Matches(vr.WebViewSource, "(?:src|href)=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(["three.min.js", "panolens.min.js", "permission.js", "style.css"], dateien);
        // Every script and style sheet the page refers to must be shipped in the app package, or
        // the panorama could not load offline from local files.
        foreach (var datei in dateien) Assert.True(await FileSystem.AppPackageFileExistsAsync(datei), datei);

        vr.BackCommand.Execute(null);
        // Back returns to the same detail view model instance, not a reloaded one.
        await PhoneApp.Until(() => _app.Page.BindingContext == detail);
    }
}
