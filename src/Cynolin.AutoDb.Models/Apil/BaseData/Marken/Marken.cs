using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.BaseData.Marken;

public class MarkenResult : CynolinResultBase
{
    public MarkenData Data { get; set; }
}

public class MarkenData
{
    public List<Marke> Marken { get; set; }
}

/// <summary>
/// One make. Two makes are equal when their Id is, so a fresh "Alle Marken" entry (Id
/// int.MaxValue) matches the one picked from a list.
/// </summary>
public class Marke
{
    public int Id { get; set; }
    public string Bezeichnung { get; set; }
    public string MarkeSlug { get; set; }
    public bool IstAktuell { get; set; }
    public Bild Bild { get; set; }

    /// <summary>
    /// Set by the app from Bild; entries without an image, such as "Alle zeigen", show their
    /// name instead.
    /// </summary>
    public string ImageUrl { get; set; }

    public bool ShowImage => !string.IsNullOrEmpty(ImageUrl);

    public bool ShowBezeichnung => !ShowImage;

    public override bool Equals(object obj) => obj is Marke marke && marke.Id == Id;

    public override int GetHashCode() => Id.GetHashCode();
}
