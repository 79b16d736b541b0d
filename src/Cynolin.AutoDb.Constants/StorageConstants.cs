/*
 * Defines storage key names; nameof makes each value equal its field name, so renaming a field
 * also changes its stored key.
 */
namespace Cynolin.AutoDb.Constants;
public static class StorageConstants {
    //App-Version
    public const string Version = nameof(Version);
    public const string LastSearchedVehicles = nameof(LastSearchedVehicles);
    public const string ParkingSpots = nameof(ParkingSpots);
    public const string SearchResult = nameof(SearchResult);
    public const string Theme = nameof(Theme);
}
