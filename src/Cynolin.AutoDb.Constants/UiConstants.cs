/*
 * Pairs each MAUI AppTheme value with a German label and exposes the three themes as a list.
 */
using Cynolin.AutoDb.Models.App.Ui;
using Microsoft.Maui.ApplicationModel;

namespace Cynolin.AutoDb.Constants; 
public static class UiConstants
{
    public static readonly Theme System = new (AppTheme.Unspecified, "Systemeinstellung");
    public static readonly Theme Light = new (AppTheme.Light, "Hell");
    public static readonly Theme Dark = new (AppTheme.Dark, "Dunkel");
    /// <summary>
    /// Light comes first and System last; the getter has no setter, but callers can still add to or
    /// remove from the List itself.
    /// </summary>
    public static List<Theme> AvailableThemes { get; } = [Light, Dark, System];
}
