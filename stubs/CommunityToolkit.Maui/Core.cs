// Stand-in for CommunityToolkit.Maui.Core: StatusBarStyle, StatusBar (Core.Platform) and
// ToObservableCollection (Core.Extensions).
using System.Collections.ObjectModel;

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle
    {
        DarkContent
    }
}

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class StatusBar
    {
        /// <summary>Colours the phone's status bar. This host has no status bar, so nothing changes.</summary>
        public static void SetColor(Color color)
        {
        }
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
    }
}
