/*
 * General configuration holding a version number and suggested brand slugs.
 */
namespace Cynolin.AutoDb.Models.Configuration;

public class GeneralSettings
{
    public float Version { get; set; }
    public string[] SuggestedMarkenSlugs { get; set; }
}
