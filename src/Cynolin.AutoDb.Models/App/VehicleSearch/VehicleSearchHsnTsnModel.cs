/*
 * Holds the Hsn and Tsn search inputs, which start as empty strings rather than null, plus a dirty
 * flag.
 */
namespace Cynolin.AutoDb.Models.App.VehicleSearch;

public class VehicleSearchHsnTsnModel
{
    public bool IsDirty { get; set; }
    
    public string Hsn { get; set; } = string.Empty;
    public string Tsn { get; set; } = string.Empty;
   
}
