/*
 * Display settings for the vehicle modules. FahrzeugModuleDisplayData defaults to an enabled entry
 * named "ALLGEMEINE DATEN" with the icon "car". FahrzeugModulesDisplayState starts with only
 * Allgemeinedaten set to true and every other module set to false.
 */
namespace Cynolin.AutoDb.Models.App.Fahrzeug;

public class FahrzeugModuleDisplayData
{
    public string Name { get; set; } = "ALLGEMEINE DATEN";
    public bool Enabled { get; set; } = true;
    public string Icon { get; set; } = "car";
    public bool SeparatorVisible { get; set; }
}

public class FahrzeugModulesDisplayState
{
    public bool Allgemeinedaten { get; set; } = true;
    public bool TechnischeDaten { get; set; }
    public bool Gebrauchtwageninfo { get; set; }
    public bool LaufendeKosten { get; set; }

    public bool Ecotest { get; set; }
    public bool Crashtest { get; set; }
    public bool PannenMaengelUndRueckrufe { get; set; }
}
