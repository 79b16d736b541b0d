using Cynolin.AutoDb.Models.Apil.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;

namespace Cynolin.AutoDb.Models.Apil.BaseData.BaureiheGenerationen;

public class BaureihenGenerationenResult : CynolinResultBase
{
    public BaureihenGenerationenData Data { get; set; }
}

/// <summary>
/// The series together with its generations, so the payload can also be read as the series
/// itself.
/// </summary>
public class BaureihenGenerationenData : Baureihe
{
    public List<BaureiheGeneration> BaureiheGenerationen { get; set; }
}

/// <summary>
/// One generation of a series. Two generations are equal when their Id is, so a fresh "Alle
/// Baureihengenerationen" entry matches the one picked from a list.
/// </summary>
public class BaureiheGeneration
{
    public int Id { get; set; }
    public string Bezeichnung { get; set; }
    public bool IstAktuell { get; set; }
    public int Sortiernummer { get; set; }

    /// <summary>
    /// The name shown in lists; it follows Bezeichnung, so the decoded name is shown.
    /// </summary>
    public string DisplayName => Bezeichnung;

    public override bool Equals(object obj) => obj is BaureiheGeneration generation && generation.Id == Id;

    public override int GetHashCode() => Id.GetHashCode();
}
