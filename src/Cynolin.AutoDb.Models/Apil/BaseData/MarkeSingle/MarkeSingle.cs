using Cynolin.AutoDb.Models.Apil.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;

namespace Cynolin.AutoDb.Models.Apil.BaseData.MarkeSingle;

/// <summary>
/// A single make looked up by its slug; the payload is the same make as in the make list.
/// </summary>
public class MarkeResult : CynolinResultBase
{
    public Marke Data { get; set; }
}
