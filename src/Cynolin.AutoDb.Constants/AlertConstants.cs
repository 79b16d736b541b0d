/*
 * Collects German titles, messages and button labels for alert dialogs, grouped by the screen that
 * shows them: API search, navigation menu and vehicle comparison.
 */
namespace Cynolin.AutoDb.Constants;

public static class AlertConstants{
//Apisearch
    public const string TitleHint = "Hinweis";
    public const string TextHintFiltersNotLoaded = "Filterdaten noch nicht geladen";
    public const string TextHintSelectMarke = "Bitte zuerst eine Marke wählen.";
    public const string TextHintSelectMarkeBaureihe = "Bitte zuerst Marke und Baureihe wählen.";
    public const string TextInfoTooManyResults = "Zu viele Ergebnisse. Bitte schränken Sie Ihre Suche weiter ein.";
    
//Navigationmenu
    public const string CarParked = "Fahrzeug geparkt.";
    public const string TextErrorAlreadyParked = "Fahrzeug bereits im Parkplatz vorhanden";
    public const string TitleDelete="Löschen";
    public const string TextDeleteParked = "Fahrzeug aus dem Parkplatz löschen?";
        
//TopVehiclesCompare
    public const string TitleMaximum = "MAXIMUM ERREICHT";
    /// <summary>
    /// The number four is written into this text, so the message has to be edited by hand if the
    /// allowed vehicle count changes.
    /// </summary>
    public const string TextMaximum = "Sie haben das Maximum von vier Fahrzeugen erreicht. Bitte entfernen Sie ein Fahrzeug aus dem Vergleich, um ein Neues hinzuzufügen.";
    public const string ButtonToComparison = "Zum Autovergleich";
    public const string ButtonAccept = "Verstanden";
}
