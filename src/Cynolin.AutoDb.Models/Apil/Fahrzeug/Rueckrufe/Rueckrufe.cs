/*
 * Models vehicle recalls. RueckrufeResult wraps RueckrufeData, a DataBase subtype whose list holds
 * one Rueckrufe per recall with date, affected models, title, workshop stay and owner-notification
 * texts.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Rueckrufe;

public class RueckrufeResult : CynolinResultBase
{
    public RueckrufeData Data { get; set; }
}

public class RueckrufeData : DataBase
{
    public List<Rueckrufe> Rueckrufe { get; set; }
}

public class Rueckrufe
{
    public int Id { get; set; }
    public string FahrzeugDatenbankUeberschrift { get; set; }
    public DateTime Rueckrufdatum { get; set; }
    public string BetroffeneModelle { get; set; }
    public string Varianteneingrenzung { get; set; }
    public string AnzahlBetroffeneFahrzeugeText { get; set; }
    public string Titel { get; set; }
    public string Werkstattaufenthaltsdauer { get; set; }
    public string Halterbenachrichtigung { get; set; }
    public string Details { get; set; }
    public string BauzeitraumText { get; set; }
    public object MarkeNichtPkwProduktname { get; set; }
    public object MarkeBaureiheBaureiheGeneration { get; set; }
    
    /// <summary>
    /// In a custom format the slash is the culture's date separator, so March 2021 gives "03/2021"
    /// under invariant culture but "03.2021" under German culture.
    /// </summary>
    [NotMapped]
    public string FormattedRueckrufDatum => Rueckrufdatum.ToString("MM/yyyy");
}
