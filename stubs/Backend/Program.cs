// Stand-in for the app's REST backend and its asset server: answers on loopback every request that the app's
// services (ApiClientService, AssetUrlService) make, computed from the data file it ships (data.json).
using System.Net;
using System.Text;

namespace Cynolin.AutoDb.Backend;

public static class Program
{
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>
    /// Baut den Server: Adresse aus --urls (nur Loopback), Zugangsdaten, Datendatei und Asset-Ordner aus
    /// appsettings.json. Ohne APIM gelten Versionspräfixe und Basic-Authentifizierung, unter /apim/ der
    /// Subscription-Key; die Assets sind frei zugänglich.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = Path.Combine(AppContext.BaseDirectory, "Backend")
        });
        var config = builder.Configuration;
        CheckLoopback(config["urls"]);

        var daten = Fahrzeugdaten.Load(Path.Combine(builder.Environment.ContentRootPath, config["DataFile"]));
        var app = builder.Build();

        var basic = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(config["Apil:User"] + ":" + config["Apil:Password"]));
        Api.Map(app.MapGroup("/").AddEndpointFilter(Zugang("Authorization", basic)), daten, "v3/", "v2/");
        Api.Map(app.MapGroup("/apim").AddEndpointFilter(Zugang("ocp-apim-subscription-key", config["Apim:SubscriptionKey"])), daten, "", "");
        Assets.Map(app.MapGroup("/assets"), daten, config.GetSection("Assets"));

        return app;
    }

    /// <summary>
    /// Lässt eine Anfrage nur mit dem erwarteten Header-Wert durch, sonst 401 ohne Inhalt.
    /// </summary>
    private static Func<EndpointFilterInvocationContext, EndpointFilterDelegate, ValueTask<object>> Zugang(string header, string erwartet) =>
        async (context, next) => context.HttpContext.Request.Headers[header] == erwartet
            ? await next(context)
            : Results.Unauthorized();

    /// <summary>
    /// Der Server lauscht nur auf diesem Rechner: jede Adresse muss localhost oder eine Loopback-IP sein.
    /// </summary>
    private static void CheckLoopback(string urls)
    {
        foreach (var url in (urls ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var host = new Uri(url).Host;
            if (host != "localhost" && !(IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip)))
            {
                throw new InvalidOperationException($"Nur Loopback-Adressen erlaubt: {url}");
            }
        }
    }
}
