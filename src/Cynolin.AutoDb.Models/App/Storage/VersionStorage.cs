/*
 * Stores a version number with a flag recording whether it has run.
 */
namespace Cynolin.AutoDb.Models.App.Storage;

public class VersionStorage
{
    public float Version { get; set; }
    public bool HasRun { get; set; }
}
