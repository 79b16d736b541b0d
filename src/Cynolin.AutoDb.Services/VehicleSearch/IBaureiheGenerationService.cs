/*
 * Fetches BaureiheGeneration lists for a Marke and Baureihe, filtered by current, and recognises
 * the all-generations entry.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Models.Apil.BaseData.BaureiheGenerationen;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;

namespace Cynolin.AutoDb.Services.VehicleSearch;

public interface IBaureiheGenerationService
{
    Task<List<BaureiheGeneration>?> FetchBaureiheGeneration(Marke marke, Baureihe baureihe, bool current);
    bool IsAllBaureiheGenerationen(BaureiheGeneration? baureiheGeneration);
}
