/*
 * Holds the image addresses for one vehicle: preview, detail, a gallery list and a 360 view.
 */
namespace Cynolin.AutoDb.Models.App.Fahrzeug;

public class FahrzeugAssetUrlModel
{
    public string ImageUrlPreview { get; set; }
    public string ImageUrlDetail { get; set; }
    public IList<ImageUrlModel> ImageUrls { get; set; }
    public string ImageUrl360 { get; set; }
}
