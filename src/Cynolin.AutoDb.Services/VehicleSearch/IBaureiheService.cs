/*
 * Fetches Baureihe lists for a Marke or one Baureihe by slugs, and recognises the all entry.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;

namespace Cynolin.AutoDb.Services.VehicleSearch;

public interface IBaureiheService
{
    Task<List<Baureihe>?> FetchBaureihen(Marke marke, bool current);
    Task<Baureihe?> FetchBaureihe(string markeSlug, string baureiheSlug);
    bool IsAllBaureihen(Baureihe? baureihe);
}
