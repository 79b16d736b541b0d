/*
 * Supplies the series of a make, either as a cached, sorted list for selection or as a single
 * series looked up by slugs. FetchBaureihen keeps one list keyed on the make and the current-only
 * flag. It refetches when either key changes or the configured lifetime runs out. The private
 * FetchBaureihen does the request, filters the series, sorts them by Sortiernummer, prepends an
 * all-series entry and HTML-decodes the names. FetchBaureihe is not cached and checks its slugs
 * before any request.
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

public class BaureiheService : IBaureiheService
{
    private readonly IApiClientService _apiService;
    private readonly BackendSettings _config;
    private List<Baureihe>? _listBaureihen;
    private Marke? _marke;
    private DateTime _cacheCreated;
    private bool _current = true;
    
    public BaureiheService(IApiClientService apiService, IOptions<BackendSettings> config)
    {
        _apiService = apiService;
        _config = config.Value;
    }

    public Task<Baureihe?> FetchBaureihe(string markeSlug, string baureiheSlug)
    {
        // Empty strings are rejected like null, both with ArgumentNullException. Because this
        // method is not async, the exception is thrown at call time rather than from the returned
        // task.
        if (string.IsNullOrEmpty(markeSlug))
            throw new ArgumentNullException(nameof(markeSlug));
        if (string.IsNullOrEmpty(baureiheSlug))
            throw new ArgumentNullException(nameof(baureiheSlug));

        return FetchBaureiheInternal(markeSlug, baureiheSlug);
    }

    public async Task<List<Baureihe>?> FetchBaureihen(Marke marke, bool current)
    {
        if (_listBaureihen == null || _marke != marke || _current != current
            || DateTime.Now > _cacheCreated.AddHours(_config.CacheLifeTimeHours))
        {
            _marke = marke;
            _current = current;
            // The previous make's list is dropped first, so an empty or failed response gives null
            // and the next call tries again.
            _listBaureihen = null;
            await FetchBaureihen();
        }
                
        return _listBaureihen;
    }
    
    public bool IsAllBaureihen(Baureihe baureihe)
    {
        return baureihe.Equals(AllBaureihen);
    }
    
    private async Task FetchBaureihen()
    {
        // The make's slug is sent as the request parameter, so this needs _marke to have been set
        // by FetchBaureihen first.
        var result = await _apiService.GetAsync<BaureihenResult>(ApiConstants.Baureihen, _marke!.MarkeSlug);
        if (result?.Data != null && result.Data.Baureihen.Any())
        {
            var current = _current
                ? result.Data.Baureihen.Where(x => x.IstAktuell).OrderBy(b => b.Sortiernummer)
                : result.Data.Baureihen.OrderBy(b => b.Sortiernummer);
            _listBaureihen = current.Prepend(AllBaureihen).ToList();
            _cacheCreated = DateTime.Now;
            DecodeList();
        }
    }

    private async Task<Baureihe?> FetchBaureiheInternal(string markeSlug, string baureiheSlug)
    {
        var result =
            await _apiService.GetAsync<BaureihenGenerationenResult>(ApiConstants.BaureiheGenerationen,
                new List<string> {markeSlug, baureiheSlug});

        if (result?.Data != null)
        {
            var baureihe = result.Data;
            // The slug passed in is written onto the returned object, replacing whatever the
            // response held in that property.
            baureihe.BaureiheSlug = baureiheSlug;
            return baureihe;
        }

        return null;
    }

    /// <summary>
    /// Id int.MaxValue marks the placeholder, and a new instance is built on each access.
    /// </summary>
    private Baureihe AllBaureihen => new()
        { Bezeichnung = "Alle Baureihen", Id = int.MaxValue };

    private void DecodeList()
    {
        // Decoding changes the items in place, including the placeholder, whose plain text stays
        // the same.
        _listBaureihen!.ForEach(b => b.Bezeichnung = System.Web.HttpUtility.HtmlDecode(b.Bezeichnung));
    }
}
