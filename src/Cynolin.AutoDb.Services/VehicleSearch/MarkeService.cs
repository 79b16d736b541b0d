/*
 * Supplies car makes from the API using in-memory caches. There is one list of all makes and one
 * of current makes, each with its own timestamp and the configured lifetime in hours, plus a list
 * of suggested makes drawn from settings. Every list comes from FetchMarkenInternal, which
 * requests all makes, optionally keeps only current ones, sorts them by name, sets each image URL,
 * prepends an all-makes entry and HTML-decodes the names. FetchMarke looks up one make by slug
 * without caching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Services.Base;
using Microsoft.Extensions.Options;

namespace Cynolin.AutoDb.Services.VehicleSearch;

/// <summary>
///     Vermittelt Marken zwischen der API und der Anwendung
/// </summary>
public class MarkeService : IMarkeService
{
    private readonly IApiClientService _apiService;
    private readonly IAssetUrlService _assetUrlService;
    private readonly BackendSettings _config;
    private readonly GeneralSettings _generalSettings;
    private List<Marke>? _listMarkenAll;
    private DateTime _cacheCreatedAll;
    private List<Marke>? _listMarkenCurrent;
    private DateTime _cacheCreatedCurrent;
    private List<Marke>? _listMarkenSuggested;

    public MarkeService(IApiClientService apiService, IAssetUrlService assetUrlService,
        IOptions<BackendSettings> config, IOptions<GeneralSettings> generalSettings)
    {
        _apiService = apiService;
        _assetUrlService = assetUrlService;
        _config = config.Value;
        _generalSettings = generalSettings.Value;
    }

    public async Task<List<Marke>?> FetchMarken(bool current)
    {
        if (current)
        {
            // The timestamp is set even when the fetch returns null, but a null list still forces
            // a refetch on the next call.
            if (_listMarkenCurrent == null || DateTime.Now > _cacheCreatedCurrent.AddHours(_config.CacheLifeTimeHours))
            {
                _listMarkenCurrent = await FetchMarkenInternal(true);
                _cacheCreatedCurrent = DateTime.Now;
            }

            return _listMarkenCurrent;
        }
        
        if (_listMarkenAll == null || DateTime.Now > _cacheCreatedAll.AddHours(_config.CacheLifeTimeHours))
        {
            _listMarkenAll = await FetchMarkenInternal(false);
            _cacheCreatedAll = DateTime.Now;
        }
        
        return _listMarkenAll;
    }

    public Task<Marke?> FetchMarke(string markeSlug)
    {
        if (string.IsNullOrEmpty(markeSlug))
            throw new ArgumentNullException(nameof(markeSlug));

        return FetchMarkeInternal(markeSlug);
    }

    public bool IsAllMarken(Marke marke)
    {
        return marke.Equals(AllMarken);
    }

    public async Task<List<Marke>?> FetchSuggestedMarken()
    {
        if (_listMarkenSuggested != null) return _listMarkenSuggested;
        
        var markeSlugs = _generalSettings.SuggestedMarkenSlugs.ToList();
        // This fetches directly instead of using the current-makes cache. A null result is returned
        // uncached, so the next call tries again.
        var allMarken = await FetchMarkenInternal(true);
        if (allMarken == null) return null;
        // Only makes whose slug appears in the settings are kept. They are then ordered by their
        // position in the settings, and a show-all entry is appended. For example, settings b, a
        // with API makes a, b, c give b, a, show-all. This list has no lifetime check, so once
        // built it stays for the life of the instance.
        _listMarkenSuggested = [..allMarken.Where(x => markeSlugs.Contains(x.MarkeSlug))];
        _listMarkenSuggested = [.._listMarkenSuggested.OrderBy(x => markeSlugs.IndexOf(x.MarkeSlug))];
        _listMarkenSuggested = [.._listMarkenSuggested.Append(ShowAll)];

        return _listMarkenSuggested;
    }

    private async Task<List<Marke>?> FetchMarkenInternal(bool current)
    {
        // The request has no parameter, and filtering for current makes happens locally.
        var result = await _apiService.GetAsync<MarkenResult>(ApiConstants.Marken, (string?)null);
        if (result?.Data != null && result.Data.Marken.Any())
        {
            var marken = result.Data.Marken.ToList();

            marken = (current
                ? marken.Where(x => x.IstAktuell).OrderBy(m => m.Bezeichnung)
                : marken.OrderBy(m => m.Bezeichnung)).ToList();

            // Image URLs are set before the all-makes entry is prepended, so that entry gets none.
            marken.ForEach(x => x.ImageUrl = _assetUrlService.BuildMarkeImageUrl(x.Bild?.Name!));
            marken = marken.Prepend(AllMarken).ToList();
            DecodeList(marken);

            return marken;
        }

        return null;
    }

    private async Task<Marke?> FetchMarkeInternal(string markeSlug)
    {
        var result = await _apiService.GetAsync<BaureihenResult>(ApiConstants.Marke, markeSlug);

        if (result?.Data != null)
            return result.Data;

        return null;
    }

    /// <summary>
    /// Both placeholders use Id int.MaxValue and are new instances on each access. IsAllMarken
    /// matches them through the model's Equals.
    /// </summary>
    private static Marke AllMarken => new()
        { Bezeichnung = "Alle Marken", Id = int.MaxValue };

    private static Marke ShowAll => new()
        { Bezeichnung = "Alle zeigen", Id = int.MaxValue };

    private void DecodeList(List<Marke> marken)
    {
        marken.ForEach(m => m.Bezeichnung = System.Web.HttpUtility.HtmlDecode(m.Bezeichnung));
    }
}
