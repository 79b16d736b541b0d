/*
 * Declares the enumerations used by the vehicle search and vehicle detail view models. No member
 * has an explicit value, so each member's number is its position, starting at zero.
 */
namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage
{
    internal enum SearchType
    {
        Fahrzeugdaten, HsnTsn
    }

    /// <summary>
    /// Members number 0 to 5 in declared order, so reordering or inserting members changes their
    /// values.
    /// </summary>
    public enum ResetLevel
    {
        Model,
        Marke,
        Baureihe,
        BaureiheGeneration,
        Variante,
        Fahrzeug,
    }

    namespace Popups
    {
        /// <summary>
        /// With no access modifier, this enum is internal.
        /// </summary>
        enum PopupType
        {
            Preis,
            KostenProMonat,
            Aufbau,
            Fahrzeugklasse,
            Verbrauch,
            Reichweite,
            Getriebeart,
            Antriebsart,
            Motorart,
            Leistung,
            Schadstoffklasse,
            Abgasreinigung,
            Co2,
            Tueren,
            Sitze,
            AnhaengelastGebremst,
            AnhaengelastUngebremst,
        }
    }
}

namespace Cynolin.AutoDb.App.ViewModels.VehicleDetailPage
{
    /// <summary>
    /// The int base type is the enum default, and these members map to 0 through 3.
    /// </summary>
    enum FailedMethod : int
    {
        LoadAndShowRemainingData,
        TryToFetchData,
        LoadAndShowFahrzeug,
        LoadVehicleDetailPageByAutotest
    }
}
