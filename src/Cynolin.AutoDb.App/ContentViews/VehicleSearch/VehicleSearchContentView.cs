namespace Cynolin.AutoDb.App.ContentViews.VehicleSearch;

/// <summary>
/// Texts shared by the search views: the placeholder of a search field and the message shown when
/// a search finds nothing. Used from XAML through x:Static.
/// </summary>
public static class VehicleSearchContentView
{
    public const string PlaceholderString = "Suchen";

    public const string NoResultsMessage = "Keine Treffer gefunden";
}
