// Stand-in for the app's REST backend: loads the data file (data.json) and computes every answer from it: brand,
// series and generation lists, search, hit count and facets, vehicle details and modules, and the asset file names.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using Microsoft.Extensions.Primitives;

namespace Cynolin.AutoDb.Backend;

/// <summary>
/// Ein Fahrzeug der Datendatei mit seiner Marke, Baureihe und Baureihengeneration.
/// </summary>
public record Fahrzeug(JsonObject Daten, JsonObject Marke, JsonObject Baureihe, JsonObject Generation)
{
    public int Id => (int)Daten["id"];

    public string Name => $"{Marke["bezeichnung"]} {Baureihe["bezeichnung"]} {Daten["typ"]}";

    /// <summary>
    /// Zahl zu einem Kriterium, z. B. "leistungkw"; null, wenn das Fahrzeug keine hat.
    /// </summary>
    public double? Zahl(string name) => (double?)Daten[name];

    /// <summary>
    /// Werte zu einem Kriterium als Text: ein Wert, eine Liste oder ein Wahrheitswert ("true").
    /// </summary>
    public IEnumerable<string> Werte(string name) => Daten[name] switch
    {
        JsonArray liste => liste.Select(x => x.ToString()),
        null => [],
        var wert => [wert.ToString()]
    };
}

public class Fahrzeugdaten
{
    private const string Kriterien = "request.kriterien.";
    private static readonly string[] MarkeFelder = ["id", "bezeichnung", "markeSlug", "istAktuell", "bild"];
    private static readonly string[] BaureiheFelder = ["id", "bezeichnung", "baureiheSlug", "istAktuell", "sortiernummer"];
    private static readonly string[] GenerationFelder = ["id", "bezeichnung", "baureiheGenerationSlug", "istAktuell", "sortiernummer"];

    /// <summary>
    /// Spannen der Suchfilter und das Kriterium, aus dem sie stammen (Facette "co2Ausstoss", Kriterium "co2Austoss").
    /// </summary>
    private static readonly (string Facette, string Kriterium)[] Bereiche =
    [
        ("fahrzeugpreis", "fahrzeugpreis"), ("kostenProMonat", "kostenProMonat"), ("verbrauch", "verbrauch"),
        ("reichweiteElektrisch", "reichweiteElektrisch"), ("leistungKw", "leistungKw"), ("co2Ausstoss", "co2Austoss"),
        ("anhaengerlastGebremst", "anhaengerlastGebremst"), ("anhaengerlastUngebremst", "anhaengerlastUngebremst")
    ];

    private static readonly (string Facette, string Kriterium)[] Listen =
    [
        ("aufbauWerte", "aufbau"), ("fahrzeugklasseWerte", "fahrzeugklassen"), ("getriebeartenWerte", "getriebearten"),
        ("antriebsartWerte", "antriebsart"), ("motorartenWerte", "motorarten"), ("schadstoffklassenWerte", "schadstoffklassen"),
        ("abgasreinigungenWerte", "abgasreinigungen"), ("tuerenWerte", "tueren"), ("sitzeWerte", "sitze")
    ];

    private JsonObject _daten;
    private List<JsonObject> _marken;
    private List<Fahrzeug> _fahrzeuge;

    /// <summary>
    /// Liest die Datei. Aktuell ist eine Baureihe mit einer aktuellen Generation, eine Marke mit einer aktuellen
    /// Baureihe; die Kosten pro Monat (60 Monate, 15 000 km) werden als Suchwert berechnet.
    /// </summary>
    public static Fahrzeugdaten Load(string datei)
    {
        var daten = (JsonObject)JsonNode.Parse(File.ReadAllText(datei), new JsonNodeOptions { PropertyNameCaseInsensitive = true },
            new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        var result = new Fahrzeugdaten { _daten = daten, _marken = Objekte(daten["marken"]).ToList(), _fahrzeuge = [] };
        var generationen = new Dictionary<int, (JsonObject, JsonObject, JsonObject)>();

        foreach (var marke in result._marken)
        {
            foreach (var baureihe in Objekte(marke["baureihen"]))
            {
                foreach (var generation in Objekte(baureihe["generationen"]))
                {
                    generationen[(int)generation["id"]] = (marke, baureihe, generation);
                }

                baureihe["istAktuell"] = Objekte(baureihe["generationen"]).Any(g => (bool)g["istAktuell"]);
            }

            marke["istAktuell"] = Objekte(marke["baureihen"]).Any(b => (bool)b["istAktuell"]);
        }

        foreach (var fahrzeug in Objekte(daten["fahrzeuge"]))
        {
            if (fahrzeug["kosten"] is JsonObject kosten)
            {
                fahrzeug["kostenProMonat"] = Laufzeitkosten(kosten, 15000).Sum();
            }

            var (marke, baureihe, generation) = generationen[(int)fahrzeug["generationId"]];
            result._fahrzeuge.Add(new Fahrzeug(fahrzeug, marke, baureihe, generation));
        }

        return result;
    }

    public JsonNode Marken() => new JsonObject { ["marken"] = Json(_marken.Select(m => Auswahl(m, MarkeFelder))) };

    /// <summary>
    /// Die Marke mit ihren Baureihen.
    /// </summary>
    public JsonNode Marke(string markeSlug)
    {
        var marke = Finde(_marken, "markeSlug", markeSlug);
        if (marke == null) return null;

        var data = Auswahl(marke, MarkeFelder);
        data["baureihen"] = Json(Objekte(marke["baureihen"]).Select(b => Auswahl(b, BaureiheFelder)));
        return data;
    }

    /// <summary>
    /// Die Baureihe mit ihren Generationen.
    /// </summary>
    public JsonNode Baureihe(string markeSlug, string baureiheSlug)
    {
        var baureihe = Finde(Objekte(Finde(_marken, "markeSlug", markeSlug)?["baureihen"]), "baureiheSlug", baureiheSlug);
        if (baureihe == null) return null;

        var data = Auswahl(baureihe, BaureiheFelder);
        data["baureiheGenerationen"] = Json(Objekte(baureihe["generationen"]).Select(g => Auswahl(g, GenerationFelder)));
        return data;
    }

    /// <summary>
    /// Spannen (ganzzahlig gerundet nach außen) und Wertelisten über alle Fahrzeuge.
    /// </summary>
    public JsonNode Suchfilter()
    {
        var data = new JsonObject();
        foreach (var (facette, kriterium) in Bereiche)
        {
            var zahlen = _fahrzeuge.Select(f => f.Zahl(kriterium)).Where(z => z.HasValue).Select(z => z.Value).ToList();
            data[facette] = zahlen.Count == 0
                ? new JsonObject { ["min"] = null, ["max"] = null }
                : new JsonObject { ["min"] = (int)Math.Floor(zahlen.Min()), ["max"] = (int)Math.Ceiling(zahlen.Max()) };
        }

        foreach (var (facette, kriterium) in Listen)
        {
            data[facette] = Json(_fahrzeuge.SelectMany(f => f.Werte(kriterium)).Distinct().Order(StringComparer.Ordinal)
                .Select(w => JsonValue.Create(w)));
        }

        return data;
    }

    /// <summary>
    /// Die passenden Fahrzeuge, sortiert nach Marke, Baureihe, Generation, Variante und Preis. Mit HSN/TSN zählt nur
    /// dieses Paar; sonst schränkt jedes Kriterium ein (innerhalb einer Liste genügt ein Wert), Seiten zählen nicht.
    /// </summary>
    public List<Fahrzeug> Suche(IQueryCollection query)
    {
        IEnumerable<Fahrzeug> treffer = _fahrzeuge;
        if (query.ContainsKey(Kriterien + "hsnTsn.hsn") || query.ContainsKey(Kriterien + "hsnTsn.tsn"))
        {
            var schluessel = $"{query[Kriterien + "hsnTsn.hsn"]}/{query[Kriterien + "hsnTsn.tsn"]}";
            treffer = treffer.Where(f => f.Werte("hsnTsn").Contains(schluessel, StringComparer.OrdinalIgnoreCase));
        }
        else
        {
            treffer = treffer.Where(f => query.All(parameter => Passt(f, parameter.Key.ToLowerInvariant(), parameter.Value)));
        }

        return treffer.OrderBy(f => (string)f.Marke["bezeichnung"]).ThenBy(f => (int)f.Baureihe["sortiernummer"])
            .ThenBy(f => (int)f.Generation["sortiernummer"]).ThenBy(f => (string)f.Daten["variante"])
            .ThenBy(f => f.Zahl("fahrzeugpreis")).ToList();
    }

    /// <summary>
    /// Die Treffer (höchstens request.paging.anzahl) je Generation und Variante gruppiert.
    /// </summary>
    public JsonNode Wunschautos(IQueryCollection query)
    {
        var anzahl = int.TryParse(query["request.paging.anzahl"], out var seite) ? seite : int.MaxValue;
        var gruppen = Suche(query).Take(anzahl).GroupBy(f => (f.Generation, (string)f.Daten["variante"]));
        var data = gruppen.Select((gruppe, index) =>
        {
            var erstes = gruppe.First();
            return new JsonObject
            {
                ["modellSortiernummer"] = index + 1,
                ["markenBezeichnung"] = (string)erstes.Marke["bezeichnung"],
                ["modellBezeichnung"] = (string)erstes.Baureihe["bezeichnung"],
                ["baureiheGenerationBezeichnung"] = (string)erstes.Generation["bezeichnung"],
                ["modellVarianteBezeichnung"] = gruppe.Key.Item2,
                ["bild"] = new JsonObject { ["name"] = (string)erstes.Daten["bild"] },
                ["baujahr"] = (string)erstes.Generation["baujahr"],
                ["fahrzeuge"] = Json(gruppe.Select(f => new JsonObject
                {
                    ["id"] = f.Id,
                    ["fahrzeugName"] = f.Name,
                    ["kraftstoffart"] = (string)f.Daten["kraftstoffart"],
                    ["leistungText"] = Leistung(f),
                    ["listenpreisText"] = Euro(f),
                    ["listenpreis"] = (int)f.Daten["fahrzeugpreis"]
                }))
            };
        });

        return new JsonObject { ["wunschautos"] = new JsonObject { ["data"] = Json(data) } };
    }

    /// <summary>
    /// Eckdaten und Bildnamen (das Hauptbild zuerst).
    /// </summary>
    public JsonNode Details(int id)
    {
        var f = Finde(id);
        if (f == null) return null;

        var bild = (string)f.Daten["bild"];
        var eckdaten = new JsonObject
        {
            ["kfzId"] = f.Id,
            ["markeSlug"] = (string)f.Marke["markeSlug"],
            ["baureiheSlug"] = (string)f.Baureihe["baureiheSlug"],
            ["baureiheGenerationSlug"] = (string)f.Generation["baureiheGenerationSlug"],
            ["bild"] = new JsonObject { ["name"] = bild },
            ["marke"] = (string)f.Marke["bezeichnung"],
            ["modell"] = (string)f.Baureihe["bezeichnung"],
            ["baureihe"] = (string)f.Generation["bezeichnung"],
            ["typ"] = (string)f.Daten["typ"],
            ["fahrzeug"] = f.Name,
            ["grundpreisMitEinheit"] = Euro(f),
            ["kraftstoffart"] = (string)f.Daten["kraftstoffart"],
            ["verbrauchGesamtWltpOderNefz"] = f.Zahl("verbrauch") is double liter ? Dezimal(liter) + " l/100 km"
                : f.Zahl("stromverbrauch") is double kwh ? Dezimal(kwh) + " kWh/100 km" : "-",
            ["leistungKwPs"] = Leistung(f),
            ["hubraumMitEinheit"] = f.Zahl("hubraum") is double hubraum ? Ganzzahl(hubraum) + " cm³" : "-"
        };

        return new JsonObject
        {
            ["eckdaten"] = eckdaten,
            ["bildnamen"] = Json(f.Werte("bild").Concat(f.Werte("bildnamen")).Select(n => new JsonObject { ["name"] = n }))
        };
    }

    /// <summary>
    /// Alle Tests der Baureihe ("autotests" oder "ecotests"); ohne Tests eine leere Liste.
    /// </summary>
    public JsonNode Tests(int id, string feld)
    {
        var f = Finde(id);
        return f == null ? null : new JsonObject { ["baureiheTests"] = f.Baureihe[feld]?.DeepClone() ?? new JsonArray() };
    }

    /// <summary>
    /// Ein Modul der Generation ("crashtest", "gebrauchtwageninfo"); null, wenn es fehlt.
    /// </summary>
    public JsonNode Modul(int id, string feld) => Finde(id)?.Generation[feld]?.DeepClone();

    /// <summary>
    /// Rückrufe oder Mängel der Generation mit ihrer Anzahl; Mängel tragen Marke, Modell und das Fahrzeug.
    /// </summary>
    public JsonNode Liste(int id, string feld)
    {
        var f = Finde(id);
        if (f == null) return null;

        var eintraege = Objekte(f.Generation[feld]).Select(e => (JsonObject)e.DeepClone()).ToList();
        if (feld == "maengel")
        {
            foreach (var mangel in eintraege)
            {
                mangel["marke"] = (string)f.Marke["bezeichnung"];
                mangel["modell"] = (string)f.Baureihe["bezeichnung"];
                mangel["fahrzeugId"] = f.Id;
                mangel["markeSlug"] = (string)f.Marke["markeSlug"];
                mangel["baureiheSlug"] = (string)f.Baureihe["baureiheSlug"];
                mangel["baureihengenerationSlug"] = (string)f.Generation["baureiheGenerationSlug"];
            }
        }

        return new JsonObject { ["anzahl"] = eintraege.Count, [feld] = Json(eintraege) };
    }

    /// <summary>
    /// Laufende Kosten für die Laufzeit: Betriebs- und Werkstattkosten wachsen mit der Fahrleistung, Wertverlust und
    /// Fixkosten nicht; pro Kilometer in Cent.
    /// </summary>
    public JsonNode Kosten(int id, int monate, int fahrleistungKm)
    {
        var f = Finde(id);
        if (f?.Daten["kosten"] is not JsonObject kosten) return null;

        var teile = Laufzeitkosten(kosten, fahrleistungKm);
        var data = Auswahl(kosten, "kfzSteuer", "steuerbefreiung", "steuerbefreiungMonate", "tkHaftpflich", "tkTeilkasko",
            "tkVollkasko", "beitragHaftpflicht", "beitragTeilkasko", "beitragVollkasko");
        data["grundpreis"] = (int)f.Daten["fahrzeugpreis"];
        data["kosten"] = new JsonArray(new JsonObject
        {
            ["monate"] = monate,
            ["kilometer"] = fahrleistungKm,
            ["wertverlust"] = Ganzzahl(teile[0]),
            ["betrieb"] = Ganzzahl(teile[1]),
            ["fix"] = Ganzzahl(teile[2]),
            ["werkstatt"] = Ganzzahl(teile[3]),
            ["proMonat"] = Ganzzahl(teile.Sum()),
            ["proKilometer"] = Dezimal(teile.Sum() * 12 * 100 / fahrleistungKm)
        });
        return data;
    }

    /// <summary>
    /// Technische Daten aus den Werten des Fahrzeugs; jedes Fahrzeug hat dieselben Zeilen, fehlende Werte sind "".
    /// </summary>
    public JsonNode TechnischeDaten(int id)
    {
        var f = Finde(id);
        if (f == null) return null;

        string Text(string name) => string.Join(", ", f.Werte(name));
        string Zahl(string name, string einheit, bool dezimal = false) =>
            f.Zahl(name) is double zahl ? (dezimal ? Dezimal(zahl) : Ganzzahl(zahl)) + einheit : "";

        (string Name, (string Name, string Wert)[] Daten)[] gruppen =
        [
            ("Allgemein", [
                ("Marke", (string)f.Marke["bezeichnung"]), ("Modell", (string)f.Baureihe["bezeichnung"]),
                ("Baureihe", (string)f.Generation["bezeichnung"]), ("Typ", Text("typ")), ("Aufbau", Text("aufbau")),
                ("Fahrzeugklasse", Text("fahrzeugklassen")), ("Türen", Text("tueren")), ("Sitzplätze", Text("sitze")),
                ("Schiebetüren", (bool?)f.Daten["schiebetueren"] == true ? "ja" : "nein"), ("HSN/TSN", Text("hsnTsn"))]),
            ("Motor und Antrieb", [
                ("Motorart", Text("motorarten")), ("Kraftstoffart", Text("kraftstoffart")), ("Hubraum", Zahl("hubraum", " cm³")),
                ("Leistung", Leistung(f)), ("Getriebe", Text("getriebearten")), ("Antrieb", Text("antriebsart"))]),
            ("Umwelt", [
                ("Verbrauch kombiniert", Zahl("verbrauch", " l/100 km", true)),
                ("Stromverbrauch kombiniert", Zahl("stromverbrauch", " kWh/100 km", true)),
                ("CO2-Ausstoß", Zahl("co2Austoss", " g/km")), ("Schadstoffklasse", Text("schadstoffklassen")),
                ("Abgasreinigung", Text("abgasreinigungen")), ("Reichweite WLTP (elektrisch)", Zahl("reichweiteElektrisch", " km"))]),
            ("Gewichte", [
                ("Anhängelast gebremst", Zahl("anhaengerlastGebremst", " kg")),
                ("Anhängelast ungebremst", Zahl("anhaengerlastUngebremst", " kg"))]),
            ("Preis", [("Grundpreis", Euro(f))])
        ];

        return new JsonObject
        {
            ["technischeDatenGruppen"] = Json(gruppen.Select((gruppe, i) => new JsonObject
            {
                ["name"] = gruppe.Name,
                ["sortiernummer"] = i + 1,
                ["technischeDaten"] = Json(gruppe.Daten.Select((eintrag, j) =>
                    new JsonObject { ["name"] = eintrag.Name, ["wert"] = eintrag.Wert, ["sortiernummer"] = j + 1 }))
            }))
        };
    }

    /// <summary>
    /// Pannenstatistik der Baureihe mit der Legende der Jahre, die sie enthält.
    /// </summary>
    public JsonNode Pannenstatistik(int id)
    {
        var f = Finde(id);
        if (f?.Baureihe["pannenstatistik"] is not JsonObject pannen) return null;

        var statistik = (JsonObject)pannen.DeepClone();
        statistik["modellId"] = (int)f.Baureihe["id"];
        statistik["bezeichnung"] = $"{f.Marke["bezeichnung"]} {f.Baureihe["bezeichnung"]}";
        statistik["markeSlug"] = (string)f.Marke["markeSlug"];
        statistik["baureiheSlug"] = (string)f.Baureihe["baureiheSlug"];
        var jahre = Objekte(pannen["pannenkennziffern"]).Select(p => (int)p["jahr"]).ToHashSet();

        return new JsonObject
        {
            ["legende"] = Json(Objekte(_daten["pannenLegende"]).Where(l => jahre.Contains((int)l["jahr"])).Select(l => l.DeepClone())),
            ["statistik"] = statistik
        };
    }

    /// <summary>
    /// Die Dateinamen, die die Daten nennen, je Art (Asset-Ordner): Markenbilder als "name.jpeg" und Crashtestbilder,
    /// beide ohne "_gross", wie die App sie anfragt.
    /// </summary>
    public Dictionary<string, HashSet<string>> Dateien()
    {
        var baureihen = _marken.SelectMany(m => Objekte(m["baureihen"])).ToList();
        var generationen = baureihen.SelectMany(b => Objekte(b["generationen"])).ToList();
        static string OhneGross(string name) => name.EndsWith("_gross") ? name[..^6] : name;

        return new Dictionary<string, HashSet<string>>
        {
            ["Fahrzeugbild"] = [.._fahrzeuge.SelectMany(f => f.Werte("bild").Concat(f.Werte("bildnamen")))],
            ["Bild360"] = [.._fahrzeuge.SelectMany(f => f.Werte("bild360"))],
            ["Markenbild"] = [.._marken.Select(m => OhneGross((string)m["bild"]["name"]) + ".jpeg")],
            ["Crashtestbild"] = [..generationen.SelectMany(g => Objekte(g["crashtest"]?["weitereBilder"]))
                .Select(b => OhneGross((string)b["dateiname"]))],
            ["Pdf"] = [..baureihen.SelectMany(b => Objekte(b["autotests"])).Select(t => (string)t["testObjekt"]?["dokumentExt"])
                .Where(n => !string.IsNullOrEmpty(n))],
            ["PdfGwInfo"] = [..generationen.Select(g => (string)g["gebrauchtwageninfo"]?["pdf"]).Where(n => !string.IsNullOrEmpty(n))]
        };
    }

    /// <summary>
    /// Ein Suchparameter: Marke, Baureihe und Generation per Id (int.MaxValue = alle), nur aktuelle Generationen,
    /// Freitext (jedes Wort im Namen), Spannen (.min/.max, inklusive) und Wertelisten; andere schränken nicht ein.
    /// </summary>
    private static bool Passt(Fahrzeug f, string name, StringValues werte)
    {
        bool IdPasst(JsonObject objekt) => werte == int.MaxValue.ToString() || werte == objekt["id"].ToString();

        switch (name)
        {
            case "request.markenid": return IdPasst(f.Marke);
            case "request.baureiheid": return IdPasst(f.Baureihe);
            case "request.baureihegenerationid": return IdPasst(f.Generation);
            case "request.nurneuwagen": return !bool.Parse(werte) || (bool)f.Generation["istAktuell"];
            case "request.freitext":
                var text = HttpUtility.HtmlDecode($"{f.Name} {f.Generation["bezeichnung"]} {f.Daten["variante"]}");
                return werte.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .All(wort => text.Contains(wort, StringComparison.OrdinalIgnoreCase));
        }

        if (!name.StartsWith(Kriterien)) return true;

        var kriterium = name[Kriterien.Length..];
        if (kriterium.EndsWith(".min")) return f.Zahl(kriterium[..^4]) >= double.Parse(werte, CultureInfo.InvariantCulture);
        if (kriterium.EndsWith(".max")) return f.Zahl(kriterium[..^4]) <= double.Parse(werte, CultureInfo.InvariantCulture);

        return f.Werte(kriterium).Intersect(werte, StringComparer.OrdinalIgnoreCase).Any();
    }

    private Fahrzeug Finde(int id) => _fahrzeuge.Find(f => f.Id == id);

    private static JsonObject Finde(IEnumerable<JsonObject> liste, string feld, string wert) =>
        liste.FirstOrDefault(o => string.Equals((string)o[feld], wert, StringComparison.OrdinalIgnoreCase));

    private static IEnumerable<JsonObject> Objekte(JsonNode knoten) => (knoten as JsonArray)?.OfType<JsonObject>() ?? [];

    private static JsonArray Json(IEnumerable<JsonNode> knoten) => new(knoten.ToArray());

    private static JsonObject Auswahl(JsonObject quelle, params string[] felder)
    {
        var ziel = new JsonObject();
        foreach (var feld in felder.Where(quelle.ContainsKey))
        {
            ziel[feld] = quelle[feld]?.DeepClone();
        }

        return ziel;
    }

    /// <summary>
    /// Wertverlust, Betrieb, Fixkosten, Werkstatt pro Monat in Euro; die Daten gelten für 15 000 km im Jahr.
    /// </summary>
    private static double[] Laufzeitkosten(JsonObject kosten, int fahrleistungKm)
    {
        var anteil = fahrleistungKm / 15000.0;
        return
        [
            (double)kosten["wertverlust"], Math.Round((double)kosten["betrieb"] * anteil), (double)kosten["fix"],
            Math.Round((double)kosten["werkstatt"] * anteil)
        ];
    }

    private static string Leistung(Fahrzeug f) => $"{f.Daten["leistungKw"]} kW ({Math.Round((double)f.Daten["leistungKw"] * 1.35962)} PS)";

    private static string Euro(Fahrzeug f) => Ganzzahl((double)f.Daten["fahrzeugpreis"]) + " €";

    private static string Ganzzahl(double wert) => wert.ToString("#,0", CultureInfo.InvariantCulture).Replace(',', '.');

    private static string Dezimal(double wert) => wert.ToString("0.0", CultureInfo.InvariantCulture).Replace('.', ',');
}
