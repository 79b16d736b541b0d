/*
 * Builds full asset URLs from filenames for images, 360 views and PDFs, and maps a regular
 * filename to its 360 form.
 */
namespace Cynolin.AutoDb.Services.Base;

public interface IAssetUrlService
{
    string BuildFahrzeugImageUrl(string filename, bool detail);
    string BuildMarkeImageUrl(string filename);
    string BuildCrashtestImageUrl(string filename);
    string FilenameImage360(string filenameRegular);
    string BuildImage360Url(string filename360);
    string BuildPdfUrl(string filenamePdf);
    string BuildPdfUrlGwInfo(string filenamePdf);
}
