// Stand-in for the app's REST backend: the routes the app's services call, each answered as {"data": ...}
// from the data file (see Fahrzeugdaten).
using System.Text.Json.Nodes;

namespace Cynolin.AutoDb.Backend;

public static class Api
{
    /// <summary>
    /// Legt alle Endpunkte in der Gruppe an; v3 und v2 sind die Versionspräfixe (leer unter APIM).
    /// </summary>
    public static void Map(RouteGroupBuilder group, Fahrzeugdaten daten, string v3, string v2)
    {
        var basis = v3 + "fahrzeugdaten/";
        group.MapGet(basis + "marken", () => Antwort(daten.Marken()));
        group.MapGet(basis + "marke/{markeSlug}", (string markeSlug) => Antwort(daten.Marke(markeSlug)));
        group.MapGet(basis + "baureihe/{markeSlug}/{baureiheSlug}",
            (string markeSlug, string baureiheSlug) => Antwort(daten.Baureihe(markeSlug, baureiheSlug)));

        group.MapGet(basis + "suche/facetsindependent", () => Antwort(daten.Suchfilter()));
        group.MapGet(basis + "suche/anzahl",
            (HttpRequest request) => Antwort(new JsonObject { ["anzahl"] = daten.Suche(request.Query).Count }));
        group.MapGet(basis + "suche", (HttpRequest request) => Antwort(daten.Wunschautos(request.Query)));

        var fahrzeuge = basis + "fahrzeuge/";
        group.MapGet(fahrzeuge + "details/{id:int}", (int id) => Antwort(daten.Details(id)));
        group.MapGet(fahrzeuge + "autotest/{id:int}", (int id) => Antwort(daten.Tests(id, "autotests")));
        group.MapGet(fahrzeuge + "ecotest/{id:int}", (int id) => Antwort(daten.Tests(id, "ecotests")));
        group.MapGet(fahrzeuge + "kosten/{id:int}",
            (int id, int monate, int fahrleistungKm) => Antwort(daten.Kosten(id, monate, fahrleistungKm)));
        group.MapGet(fahrzeuge + "technischedaten/{id:int}", (int id) => Antwort(daten.TechnischeDaten(id)));
        group.MapGet(fahrzeuge + "pannenstatistik/{id:int}", (int id) => Antwort(daten.Pannenstatistik(id)));

        group.MapGet(v2 + "crashtest/detailbyfahrzeugid",
            (int fahrzeugId) => Antwort(daten.Modul(fahrzeugId, "crashtest")));
        group.MapGet(v3 + "fahrzeugrueckrufe/rueckrufdetail",
            (int fahrzeugId) => Antwort(daten.Liste(fahrzeugId, "rueckrufe")));
        group.MapGet("maengelforum/maengellistebykfzid", (int kfzid) => Antwort(daten.Liste(kfzid, "maengel")));
        group.MapGet(v2 + "gebrauchtwageninfos/detailbyfahrzeugid",
            (int fahrzeugId) => Antwort(daten.Modul(fahrzeugId, "gebrauchtwageninfo")));
    }

    /// <summary>
    /// Hüllt die Daten in {"data": ...}; fehlen sie (unbekannte Id, Modul ohne Daten), ist es 404 mit data null.
    /// </summary>
    private static IResult Antwort(JsonNode data) =>
        Results.Json(new JsonObject { ["data"] = data }, statusCode: data == null ? 404 : 200);
}
