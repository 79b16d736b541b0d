/*
 * Configuration for asset locations: a base Url plus path, settings and width strings for vehicle
 * images, the 360 view, brand and crash test images, and two PDF paths, all kept as plain strings.
 */
namespace Cynolin.AutoDb.Models.Configuration;

public class AssetSettings
{
    public string Url { get; set; }
    public string FahrzeugImagePath { get; set; }
    public string FahrzeugImageSettings { get; set; }
    public string FahrzeugImageWidthPreview { get; set; }
    public string FahrzeugImageWidthDetail { get; set; }
    public string FahrzeugImage360Path { get; set; }
    public string MarkeImagePath { get; set; }
    public string MarkeImageSettings { get; set; }
    public string CrashtestImagePath { get; set; }
    public string CrashtestImageSettings { get; set; }
    public string PdfPath { get; set; }
    public string PdfPathGwInfo { get; set; }
}
