// Stand-in for CommunityToolkit.Maui's app builder hook and its XAML namespace mapping.
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Turns the toolkit on for the app. Its behaviors work without registration here (no
        /// platform handlers exist on this host), so there is nothing to add to the builder.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    /// <summary>The toolkit's extension namespace; the app imports it but calls none of its members.</summary>
    internal static class ExtensionsNamespace
    {
    }
}
