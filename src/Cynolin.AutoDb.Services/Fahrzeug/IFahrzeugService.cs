/*
 * Loads a FahrzeugModel by id, or completes an existing model with missing base data or the
 * remaining data.
 */
using Cynolin.AutoDb.Models.App.Fahrzeug;

namespace Cynolin.AutoDb.Services.Fahrzeug;

public interface IFahrzeugService
{
    Task<FahrzeugModel?> FetchFahrzeugBaseData(int id, bool full = true);
    Task<FahrzeugModel?> FetchMissingData(FahrzeugModel fahrzeug);
    Task<FahrzeugModel?> FetchMissingBaseData(FahrzeugModel fahrzeug);
    Task<FahrzeugModel?> FetchRemainingData(FahrzeugModel fahrzeug);
}
