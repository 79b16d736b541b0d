/*
 * Pairs a MAUI AppTheme with its enum name and a display name.
 */
using Microsoft.Maui.ApplicationModel;

namespace Cynolin.AutoDb.Models.App.Ui
{
    public sealed class Theme
    {
        public Theme(AppTheme theme, string displayName)
        {
            AppTheme = theme;
            AppThemeName = theme.ToString();
            DisplayName = displayName;
        }

        /// <summary>
        /// AppThemeName is captured once in the constructor, so setting AppTheme later leaves the
        /// name unchanged.
        /// </summary>
        public AppTheme AppTheme { get; set; }

        public string AppThemeName { get; }

        public string DisplayName { get; }
    }
}
