/*
 * An extension method that maps the four handled SortOption values to German display labels.
 */
namespace Cynolin.AutoDb.Models.App.VehicleSearch.Enums;

public static class SortOptionHelper
{
    public static string SortOptionText(this SortOption sortOption)
    {
        switch (sortOption)
        {
            case SortOption.GroupedByBaureiheNameAscending:
                return "Alphabetisch (A-Z)";
            case SortOption.GroupedByBaureiheNameDescending:
                return "Alphabetisch (Z-A)";
            case SortOption.ListPriceAscending:
                return "Listenpreis aufsteigend";
            case SortOption.ListPriceDescending:
                return "Listenpreis absteigend";
            // Any other value returns the neutral prompt "Sortieren nach".
            default:
                return "Sortieren nach";
        }
    }
}
