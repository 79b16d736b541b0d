namespace Cynolin.AutoDb.Models.Apil.Base;

/// <summary>
/// Common base of every backend response; the payload sits in the Data property of the derived
/// result.
/// </summary>
public class CynolinResultBase
{
}
