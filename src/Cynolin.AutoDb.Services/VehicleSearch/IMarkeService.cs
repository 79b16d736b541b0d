/*
 * Fetches Marke lists, suggested Marken, or one Marke by slug, and recognises the all entry.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;

namespace Cynolin.AutoDb.Services.VehicleSearch;

public interface IMarkeService
{
    Task<List<Marke>?> FetchMarken(bool current = false);
    Task<Marke?> FetchMarke(string markeSlug);
    bool IsAllMarken(Marke? marke);
    Task<List<Marke>?> FetchSuggestedMarken();
}
