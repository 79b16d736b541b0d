/*
 * Configured web addresses for membership, roadside assistance and defect reporting.
 */
namespace Cynolin.AutoDb.Models.Configuration;

public class ExternalUrls
{
    public string BecomeMember { get; set; }
    public string RoadsideAssistance { get; set; }
    public string DefectReport { get; set; }
}
