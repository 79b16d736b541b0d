namespace Cynolin.AutoDb.Models.App.VehicleSearch.Enums;

/// <summary>
/// Order of the search results: grouped by series name, or as one list by list price.
/// </summary>
public enum SortOption
{
    GroupedByBaureiheNameAscending,
    GroupedByBaureiheNameDescending,
    ListPriceAscending,
    ListPriceDescending
}
