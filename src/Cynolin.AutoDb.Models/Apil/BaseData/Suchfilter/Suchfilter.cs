using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

public class SuchfilterResult : CynolinResultBase
{
    public SuchfilterData Data { get; set; }
}

/// <summary>
/// The values the search can filter by: a range per slider and a value list per chip list.
/// </summary>
public class SuchfilterData
{
    public SuchfilterEntryValues Fahrzeugpreis { get; set; }
    public SuchfilterEntryValues KostenProMonat { get; set; }
    public SuchfilterEntryValues Verbrauch { get; set; }
    public SuchfilterEntryValues ReichweiteElektrisch { get; set; }
    public SuchfilterEntryValues LeistungKw { get; set; }
    public SuchfilterEntryValues Co2Ausstoss { get; set; }
    public SuchfilterEntryValues AnhaengerlastGebremst { get; set; }
    public SuchfilterEntryValues AnhaengerlastUngebremst { get; set; }

    public List<string> AufbauWerte { get; set; }
    public List<string> FahrzeugklasseWerte { get; set; }
    public List<string> GetriebeartenWerte { get; set; }
    public List<string> AntriebsartWerte { get; set; }
    public List<string> MotorartenWerte { get; set; }
    /// <summary>
    /// Never null; the app sorts it descending and puts "Alle Schadstoffklassen" first.
    /// </summary>
    public List<string> SchadstoffklassenWerte { get; set; }
    public List<string> AbgasreinigungenWerte { get; set; }
    public List<string> TuerenWerte { get; set; }
    public List<string> SitzeWerte { get; set; }
}

/// <summary>
/// Lowest and highest value found for a range filter.
/// </summary>
public class SuchfilterEntryValues
{
    public int? Min { get; set; }
    public int? Max { get; set; }
}
