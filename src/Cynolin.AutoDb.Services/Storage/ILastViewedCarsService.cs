/*
 * Returns the recently viewed cars and records another viewed car.
 */
using Cynolin.AutoDb.Models.App.Fahrzeug;

namespace Cynolin.AutoDb.Services.Storage;

public interface ILastViewedCarsService
{
    Task<List<FahrzeugModel>> LastViewedCars();
    void AddCar(FahrzeugModel fahrzeug);
}
