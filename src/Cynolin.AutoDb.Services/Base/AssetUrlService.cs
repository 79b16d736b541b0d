/*
 * Builds asset URLs by joining the configured base Url, a settings segment, a path and the
 * filename. No separators are added, so the configured parts must carry their own slashes. Marke
 * and crashtest filenames lose a trailing "_gross" first, and FilenameImage360 rewrites a regular
 * image filename into its 360 form.
 */
using System.Text.RegularExpressions;
using Cynolin.AutoDb.Models.Configuration;
using Microsoft.Extensions.Options;

namespace Cynolin.AutoDb.Services.Base;

public partial class AssetUrlService : IAssetUrlService
{
    private readonly AssetSettings _config;
    
    public AssetUrlService(IOptions<AssetSettings> config)
    {
        _config = config.Value;
    }

    public string BuildFahrzeugImageUrl(string filename, bool detail)
    {
        // detail selects between the two configured widths.
        var width = detail ? _config.FahrzeugImageWidthDetail : _config.FahrzeugImageWidthPreview;

        return $"{_config.Url}{_config.FahrzeugImageSettings}{width}{_config.FahrzeugImagePath}{filename}";
    }

    public string BuildMarkeImageUrl(string filename)
    {
        if (filename.EndsWith("_gross"))
        {
            // Drops the six-character suffix, e.g. "x_gross" becomes "x"; ".jpeg" is appended
            // afterwards.
            filename = filename.Substring(0, filename.Length - 6);
        }

        return $"{_config.Url}{_config.MarkeImageSettings}{_config.MarkeImagePath}{filename}.jpeg";
    }

    public string BuildCrashtestImageUrl(string filename)
    {
        if (filename.EndsWith("_gross"))
        {
            filename = filename.Substring(0, filename.Length - 6);
        }

        return $"{_config.Url}{_config.CrashtestImageSettings}{_config.CrashtestImagePath}{filename}";
    }

    public string FilenameImage360(string filenameRegular)
    {
        // Every "-d-" with d from 0 to 8 becomes "-9-", e.g. "a-3-b.jpg" gives "a-9-b.jpg".
        return ImageFilenameRegex().Replace(filenameRegular, "-9-");
    }

    public string BuildImage360Url(string filename360)
    {
        return $"{_config.Url}{_config.FahrzeugImage360Path}{filename360}";
    }

    public string BuildPdfUrl(string filenamePdf)
    {
        return $"{_config.Url}{_config.PdfPath}{filenamePdf}";
    }

    public string BuildPdfUrlGwInfo(string filenamePdf)
    {
        return $"{_config.Url}{_config.PdfPathGwInfo}{filenamePdf}";
    }

    [GeneratedRegex("-[0-8]-")]
    private static partial Regex ImageFilenameRegex();
}
