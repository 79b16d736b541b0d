using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.BaseData.Suche;

public class SucheResult : CynolinResultBase
{
    public SucheData Data { get; set; }
}

public class SucheData
{
    public Wunschautos Wunschautos { get; set; }
}

public class Wunschautos
{
    public IEnumerable<WunschautosData> Data { get; set; }
}

/// <summary>
/// One model variant of a search hit with the vehicles found for it; Fahrzeuge is never null.
/// </summary>
public class WunschautosData
{
    public int ModellSortiernummer { get; set; }
    public string MarkenBezeichnung { get; set; }
    public string ModellBezeichnung { get; set; }
    public string BaureiheGenerationBezeichnung { get; set; }
    public string ModellVarianteBezeichnung { get; set; }
    /// <summary>
    /// Build years as display text, e.g. "seit 03/2021".
    /// </summary>
    public string Baujahr { get; set; }
    public Bild Bild { get; set; }
    public List<Fahrzeuge> Fahrzeuge { get; set; }
}

/// <summary>
/// One vehicle of a search hit; Id is the key for every vehicle detail request.
/// </summary>
public class Fahrzeuge
{
    public int Id { get; set; }
    public string FahrzeugName { get; set; }
    public string Kraftstoffart { get; set; }
    public string LeistungText { get; set; }
    /// <summary>
    /// List price in euros, for sorting; ListenpreisText is the same price as display text.
    /// </summary>
    public int Listenpreis { get; set; }
    public string ListenpreisText { get; set; }
}

/// <summary>
/// Number of vehicles the search criteria match.
/// </summary>
public class AnzahlFahrzeugeResult : CynolinResultBase
{
    public DataBase Data { get; set; }
}
