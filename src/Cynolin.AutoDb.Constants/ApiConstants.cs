/*
 * Builds relative API paths as compile-time constant strings, composing each from a shared prefix
 * such as Fahrzeugdaten, Fahrzeug or Suche, and keeps API version segments as separate constants.
 */
namespace Cynolin.AutoDb.Constants;
public static class ApiConstants{
    public const string Fahrzeugdaten = "fahrzeugdaten/";
    /// <summary>
    /// Version segments end in a slash, so putting one before a path gives, for example,
    /// "v3/fahrzeugdaten/marken".
    /// </summary>
    public const string FahrzeugdatenApilVersion = "v3/";
    public const string Marke = $"{Fahrzeugdaten}marke";
    public const string Marken = $"{Fahrzeugdaten}marken";
    public const string Baureihen = $"{Fahrzeugdaten}marke";
    public const string BaureiheGenerationen = $"{Fahrzeugdaten}baureihe";
    public const string Varianten = $"{Fahrzeugdaten}baureihegeneration";
    public const string Suche = $"{Fahrzeugdaten}suche";
    /// <summary>
    /// Suche already holds the prefix, so this resolves to "fahrzeugdaten/suche/facetsindependent".
    /// </summary>
    public const string Suchfilter = $"{Suche}/facetsindependent";
    public const string AnzahlFahrzeuge = $"{Suche}/anzahl";
    /// <summary>
    /// Kept as a string rather than a number, so it can be placed into request text without
    /// conversion.
    /// </summary>
    public const string TrefferProSeite = "1000";

    // Fahrzeug
    public const string Fahrzeug = $"{Fahrzeugdaten}fahrzeuge/";
    /// <summary>
    /// Fahrzeug ends in a slash, so this becomes "fahrzeugdaten/fahrzeuge/details".
    /// </summary>
    public const string FahrzeugDetails = $"{Fahrzeug}details";
    public const string FahrzeugTechnischeDaten = $"{Fahrzeug}technischedaten";
    public const string FahrzeugAutotest = $"{Fahrzeug}autotest";
    public const string FahrzeugKosten = $"{Fahrzeug}kosten";
    public const string FahrzeugEcotest = $"{Fahrzeug}ecotest";
    public const string FahrzeugPannenUndMaengel = $"{Fahrzeug}pannenstatistik";

    // Crashtest
    public const string Crashtest = "crashtest/detailbyfahrzeugid";
    public const string CrashtestApilVersion = "v2/";

    // Rueckrufe
    public const string Rueckrufe = "fahrzeugrueckrufe/rueckrufdetail";
    public const string RueckrufeApilVersion = "v3/";

    // Maengel
    public const string Maengel = "maengelforum/maengellistebykfzid";

    // Gebrauchtwageninfos
    public const string Gebrauchtwageninfos = "gebrauchtwageninfos/";
    public const string GebrauchtwageninfosApilVersion = "v2/";
    public const string GebrauchtwagenDetails = $"{Gebrauchtwageninfos}detailbyfahrzeugid";
}
