namespace Cynolin.AutoDb.App.Helper;

public static class Utils
{
    /// <summary>
    /// Opens a link from a test text in the browser. Absolute web links open as they are; relative
    /// ones (e.g. "#fazit" or "/autotest/...") point into the article of the model line and are
    /// resolved against its address.
    /// </summary>
    /// <param name="url">The link as it stands in the text.</param>
    /// <param name="baureiheArticle">Absolute address of the model line's article page.</param>
    public static async Task OpenLink(string url, string baureiheArticle)
    {
        // On Unix a rooted path like "/autotest/x" parses as an absolute file URI, so file URIs
        // count as relative here.
        if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.IsFile)
        {
            uri = new Uri(new Uri(baureiheArticle), url);
        }

        await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
    }
}
