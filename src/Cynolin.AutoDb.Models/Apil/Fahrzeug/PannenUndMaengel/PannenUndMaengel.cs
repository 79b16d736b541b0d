/*
 * Models the combined breakdown and defect statistics that FahrzeugModel stores in its
 * PannenUndMaengel property. PannenUndMaengelResult wraps a per-year Legende list and a Statistik
 * holding yearly Pannenkennziffern, a defect list and slugs. Each Legende year carries a Bewertung
 * of five text entries keyed by digit.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using Cynolin.AutoDb.Models.Apil.Base;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.PannenUndMaengel;

public class PannenUndMaengelResult : CynolinResultBase
{
    public PannenUndMaengelData Data { get; set; }
}

public class PannenUndMaengelData
{
    public List<Legende> Legende { get; set; }
    public Statistik Statistik { get; set; }
}

public class Legende
{
    public int Jahr { get; set; }
    
    public Bewertung Bewertung { get; set; }
}

public class Bewertung
{
    /// <summary>
    /// The JSON keys "1" to "5" cannot be C# identifiers, so each key maps to a property with an
    /// underscore prefix.
    /// </summary>
    [JsonPropertyName("1")]
    public string _1  { get; set; }
    
    [JsonPropertyName("2")]
    public string _2  { get; set; }
    
    [JsonPropertyName("3")]
    public string _3  { get; set; }
    
    [JsonPropertyName("4")]
    public string _4  { get; set; }
    
    [JsonPropertyName("5")]
    public string _5  { get; set; }
}

public class Statistik
{
    public int ModellId { get; set; }
    public string Bezeichnung { get; set; }
    public string Bildname { get; set; }
    public int Jahreslaufleistung { get; set; }
    public List<Pannenkennziffern> Pannenkennziffern { get; set; }
    public List<string> Maengel { get; set; }
    /// <summary>
    /// Typed as object, so its shape is not fixed here and readers have to inspect the runtime
    /// value.
    /// </summary>
    public object Beschreibung { get; set; }
    public string MarkeSlug { get; set; }
    public string BaureiheSlug { get; set; }
}

public class Pannenkennziffern
{
    public int Jahr { get; set; }
    public double? Anzahl { get; set; }
    public int? Bewertungsschluessel { get; set; }
    
    [NotMapped] public Color Color { get; set; }
    
    /// <summary>
    /// Null gives "". Otherwise dots in the current-culture text become commas, so "2.5" turns into
    /// "2,5", and text that already has a comma passes through unchanged.
    /// </summary>
    public string AnzahlAnzeige => Anzahl == null ? "" : Anzahl.ToString().Replace('.', ',');
}
