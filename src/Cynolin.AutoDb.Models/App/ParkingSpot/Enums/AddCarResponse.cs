namespace Cynolin.AutoDb.Models.App.ParkingSpot.Enums;

/// <summary>
/// Outcome of parking a car for the comparison.
/// </summary>
public enum AddCarResponse
{
    CarParked,
    CarAlreadyParked,
    /// <summary>
    /// All four parking spots are taken.
    /// </summary>
    NoParkingSpacesLeft,
    /// <summary>
    /// The car could not be loaded.
    /// </summary>
    Error
}
