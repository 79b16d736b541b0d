/*
 * Tracks parked cars by kfzId. Adding yields an AddCarResponse, removing a bool, and ParkedCars
 * can optionally fetch data the stored cars lack.
 */
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.App.ParkingSpot.Enums;

namespace Cynolin.AutoDb.Services.Comparison;

public interface IParkingSpotService
{
    Task<List<FahrzeugModel>> ParkedCars(bool fetchMissingData = false);
    bool IsCarParked(int kfzId);
    AddCarResponse AddCar(FahrzeugModel fahrzeug);
    Task<AddCarResponse> AddCar(int kfzId, bool full = false);
    bool RemoveCar(FahrzeugModel fahrzeug);
    bool RemoveCar(int kfzId);
}
