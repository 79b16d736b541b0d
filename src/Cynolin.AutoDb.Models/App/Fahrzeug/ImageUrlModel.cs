/*
 * Wraps a single image address in a one-property object.
 */
namespace Cynolin.AutoDb.Models.App.Fahrzeug;

public class ImageUrlModel
{
    public string Url { get; set; }
}
