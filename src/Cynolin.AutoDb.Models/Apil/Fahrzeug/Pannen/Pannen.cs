/*
 * Models the breakdown statistics for a model series. PannenResult wraps a per-year Legende list
 * and a Statistik whose Pannenkennziffern hold one figure per year. Each Legende year carries a
 * Bewertung of five text entries. Each Pannenkennziffer has a nullable count, a nullable
 * Bewertungsschluessel and a NotMapped Color.
 */
using Cynolin.AutoDb.Models.Apil.Base;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Pannen;

public class PannenResult : CynolinResultBase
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
    /// The JSON keys are the digits 1 to 5, which cannot begin a C# identifier, so each key maps to
    /// a property prefixed with an underscore.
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
    /// Null gives an empty string. Otherwise every dot in the current-culture text becomes a comma:
    /// 2.5 printed as "2.5" turns into "2,5", while text already printed as "2,5" is left as it is.
    /// </summary>
    public string AnzahlAnzeige => Anzahl == null ? "" : Anzahl.ToString().Replace('.', ',');
}
