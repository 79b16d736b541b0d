using Cynolin.AutoDb.Models.Apil.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;

namespace Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;

public class BaureihenResult : CynolinResultBase
{
    public BaureihenData Data { get; set; }
}

/// <summary>
/// The make together with its series, so the payload can also be read as the make itself.
/// </summary>
public class BaureihenData : Marke
{
    public List<Baureihe> Baureihen { get; set; }
}

/// <summary>
/// One series. Two series are equal when their Id is, so a fresh "Alle Baureihen" entry matches
/// the one picked from a list.
/// </summary>
public class Baureihe
{
    public int Id { get; set; }
    public string Bezeichnung { get; set; }
    public string BaureiheSlug { get; set; }
    public bool IstAktuell { get; set; }
    public int Sortiernummer { get; set; }

    public override bool Equals(object obj) => obj is Baureihe baureihe && baureihe.Id == Id;

    public override int GetHashCode() => Id.GetHashCode();
}
