/*
 * Models technical data as named groups. Each group has a Sortiernummer and a list of name-value
 * entries with their own Sortiernummer, and TechnischeDatenResult wraps the list of groups.
 * Nothing in these types sorts the lists by those numbers.
 */
using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.TechnischeDaten;

public class TechnischeDatenResult : CynolinResultBase
{
    public TechnischeDatenData Data { get; set; }
}

public class TechnischeDatenData
{
    public List<TechnischeDatenGruppen> TechnischeDatenGruppen { get; set; }
}

public class TechnischeDatenGruppen
{
    public string Name { get; set; }
    public int Sortiernummer { get; set; }
    public string Debug { get; set; }
    public List<TechnischeDaten> TechnischeDaten { get; set; }
}

public class TechnischeDaten
{
    public string Name { get; set; }
    public string Wert { get; set; }
    public int Sortiernummer { get; set; }
}
