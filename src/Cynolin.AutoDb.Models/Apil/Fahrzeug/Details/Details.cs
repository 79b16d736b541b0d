using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Details;

public class DetailsResult : CynolinResultBase
{
    public FahrzeugDetails Data { get; set; }
}

/// <summary>
/// Key data of a vehicle and the file names of all its images; Bildnamen is never null.
/// </summary>
public class FahrzeugDetails
{
    public Eckdaten Eckdaten { get; set; }
    public List<Bild> Bildnamen { get; set; }
}

/// <summary>
/// The slugs address the make, series and generation in requests and shared links; Bild names the
/// main image and is never null.
/// </summary>
public class Eckdaten
{
    public int KfzId { get; set; }
    public string MarkeSlug { get; set; }
    public string BaureiheSlug { get; set; }
    public string BaureiheGenerationSlug { get; set; }
    public Bild Bild { get; set; }
    public string Marke { get; set; }
    public string Modell { get; set; }
    public string Baureihe { get; set; }
    public string Typ { get; set; }
    public string Fahrzeug { get; set; }
    public string GrundpreisMitEinheit { get; set; }
    public string Kraftstoffart { get; set; }
    public string VerbrauchGesamtWltpOderNefz { get; set; }
    public string LeistungKwPs { get; set; }
    public string HubraumMitEinheit { get; set; }

    /// <summary>
    /// Make and series in one line, e.g. "VW Golf".
    /// </summary>
    public string MarkePlusBaureihe => $"{Marke} {Baureihe}";
}
