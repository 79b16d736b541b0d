/*
 * Loads the generations of one make's series from the API and keeps only the last result in
 * memory, keyed on the make, the series and the current-only flag. FetchBaureiheGeneration reuses
 * the cached list until one of those keys changes or the configured lifetime in hours runs out. In
 * that case it calls FetchBaureiheGenerationInternal, which filters the generations, sorts them,
 * prepends an all-generations entry and HTML-decodes the names. Only one list is held at a time,
 * so switching between two series refetches each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.Apil.BaseData.BaureiheGenerationen;
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Services.Base;
using Microsoft.Extensions.Options;

namespace Cynolin.AutoDb.Services.VehicleSearch;

public class BaureiheGenerationService : IBaureiheGenerationService
{
    private readonly IApiClientService _apiService;
    private readonly BackendSettings _config;
    private List<BaureiheGeneration>? _listBaureiheGeneration;
    private Marke? _marke;
    private Baureihe? _baureihe;
    private DateTime _cacheCreated;
    private bool _current = true;
    
    public BaureiheGenerationService(IApiClientService apiService, IOptions<BackendSettings> config)
    {
        _apiService = apiService;
        _config = config.Value;
    }

    public async Task<List<BaureiheGeneration>?> FetchBaureiheGeneration(Marke marke, Baureihe baureihe, bool current)
    {
        // The key fields are compared with != as the models define it. With a lifetime of 24 hours
        // and a list built at 10:00, calls until 10:00 the next day reuse it.
        if (_listBaureiheGeneration == null || _marke != marke || _baureihe != baureihe
            || _current != current || DateTime.Now > _cacheCreated.AddHours(_config.CacheLifeTimeHours))
        {
            _marke = marke;
            _baureihe = baureihe;
            _current = current;
            // The previous series' list is dropped first, so a fetch without data gives null and
            // the next call tries again.
            _listBaureiheGeneration = null;
            await FetchBaureiheGenerationInternal();
        }
                
        return _listBaureiheGeneration;
    }

    public bool IsAllBaureiheGenerationen(BaureiheGeneration baureiheGeneration)
    {
        return baureiheGeneration.Equals(AllBaureiheGenerationen);
    }

    private async Task FetchBaureiheGenerationInternal()
    {
        var result =
            await _apiService.GetAsync<BaureihenGenerationenResult>(ApiConstants.BaureiheGenerationen,
                new List<string> {_marke!.MarkeSlug, _baureihe!.BaureiheSlug});
        // An empty generation list is treated like a failed call: the field stays null and the
        // timestamp is not moved.
        if (result?.Data != null && result.Data.BaureiheGenerationen.Any())
        {
            var current = _current
                ? result.Data.BaureiheGenerationen.Where(x => x.IstAktuell).OrderBy(b => b.Sortiernummer)
                : result.Data.BaureiheGenerationen.OrderBy(b => b.Sortiernummer);
            // The placeholder comes first, ahead of the generations ordered by Sortiernummer. With
            // the current flag set, only entries marked IstAktuell remain.
            _listBaureiheGeneration = current.Prepend(AllBaureiheGenerationen).ToList();
            _cacheCreated = DateTime.Now;
            DecodeList();
        }
    }

    private BaureiheGeneration AllBaureiheGenerationen => new()
        { Bezeichnung = "Alle Baureihengenerationen", Id = int.MaxValue };

    private void DecodeList()
    {
        _listBaureiheGeneration!.ForEach(g => g.Bezeichnung = System.Web.HttpUtility.HtmlDecode(g.Bezeichnung));
    }
}
