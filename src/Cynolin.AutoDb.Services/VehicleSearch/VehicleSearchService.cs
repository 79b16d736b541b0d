/*
 * Builds query parameter lists for vehicle searches, either from a detailed criteria model by
 * reflection or from an HSN/TSN pair, and sends them through the API client to fetch a result
 * count, the matching variants with their vehicles, or the filter options. Variant results are
 * sorted by ModellSortiernummer, and their text fields are HTML-decoded in place before they are
 * returned. Criteria values equal to their per-type placeholder are left out, so only values that
 * were set reach the request.
 */
using System.Web;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Models.Apil.BaseData.BaureiheGenerationen;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;
using Cynolin.AutoDb.Models.App.VehicleSearch;
using Cynolin.AutoDb.Services.Base;

namespace Cynolin.AutoDb.Services.VehicleSearch;

public class VehicleSearchService : IVehicleSearchService
{
	/// <summary>
	/// Placeholder for an unset string criterion; GetDefaultValue returns it so CreateParameter
	/// skips such values.
	/// </summary>
	public const string FILTER_DEFAULT_VALUE = "Beliebig";
	private readonly IApiClientService _apiService;
	
	public VehicleSearchService(IApiClientService apiService)
	{
		_apiService = apiService;
	}

	/// <summary>
	/// Label that PrepareSchadstoffklassen puts ahead of the sorted SchadstoffklassenWerte entries.
	/// </summary>
	public string AllSchadstoffklassen => "Alle Schadstoffklassen";
	
	public async Task<IEnumerable<WunschautosData>> FetchVariantenMitFahrzeuge(VehicleSearchFahrzeugdatenModel model)
	{
		var param = GenerateExtendedSearchParameter(model);
		return await FetchVariantenMitFahrzeugeInternal(param);
    }
	
	public async Task<IEnumerable<WunschautosData>> FetchVariantenMitFahrzeuge(VehicleSearchHsnTsnModel model)
    {
        var param = GenerateSearchParameterHsnTsn(model);
        return await FetchVariantenMitFahrzeugeInternal(param);
    }

    public async Task<int> FetchAnzahlFahrzeuge(VehicleSearchFahrzeugdatenModel model)
	{
		var param = GenerateExtendedSearchParameter(model);
		return await FetchAnzahlFahrzeugeInternal(param);
    }

    public async Task<int> FetchAnzahlFahrzeuge(VehicleSearchHsnTsnModel model)
    {
        var param = GenerateSearchParameterHsnTsn(model);
        return await FetchAnzahlFahrzeugeInternal(param);
    }

	private async Task<int> FetchAnzahlFahrzeugeInternal(List<Tuple<string, string>> param)
	{
        var result = await _apiService.GetAsync<AnzahlFahrzeugeResult>(ApiConstants.AnzahlFahrzeuge, param);
        // A null response or missing Data gives 0, the same as a search with no hits.
        if (result?.Data != null)
        {
            return result.Data.Anzahl;
        }

        return 0;
    }

	public async Task<IEnumerable<WunschautosData>?> FetchVariantenMitFahrzeugeInternal(List<Tuple<string, string>> param)
	{
		var result = await _apiService.GetAsync<SucheResult>(ApiConstants.Suche, param);
        // Any missing level or an empty list gives null, not an empty sequence, and the public
        // overloads pass that null on.
        if (result is not null && result.Data is not null && result.Data.Wunschautos is not null &&
            result.Data.Wunschautos.Data is not null && result.Data.Wunschautos.Data.Any())
        {
            // OrderBy is lazy: ReplaceHtmlEncoding enumerates it once to decode the objects, and
            // later enumerations sort again over the same, already decoded objects.
            return ReplaceHtmlEncoding(result.Data.Wunschautos.Data.OrderBy(b => b.ModellSortiernummer));
        }

        return null;
    }

    public async Task<SuchfilterData> FetchSuchfilter()
    {
        // The cast selects the GetAsync overload whose second parameter is a string instead of the
        // parameter list.
        var result = await _apiService.GetAsync<SuchfilterResult>(ApiConstants.Suchfilter, (string?)null);
        
        if (result?.Data != null)
        {
	        result.Data.SchadstoffklassenWerte = PrepareSchadstoffklassen(result.Data.SchadstoffklassenWerte);
			return result.Data;
        }

        return null;
    }

    private List<Tuple<string, string>> GenerateExtendedSearchParameter(VehicleSearchFahrzeugdatenModel model)
    {
        var param = new List<Tuple<string, string>>();

        // Only properties typed Marke, Baureihe, BaureiheGeneration or VehicleSearchModelKriterien
        // produce parameters in this loop; the first three send just their Id and are skipped when
        // null.
        foreach (var prop in typeof(VehicleSearchFahrzeugdatenModel).GetProperties())
        {
            if (prop.PropertyType == typeof(Marke) && prop.GetValue(model) is not null)
            {
                param.Add(new Tuple<string, string>("request.markenId",
                    ((Marke)prop.GetValue(model)).Id.ToString()));
            }

            if (prop.PropertyType == typeof(Baureihe) && prop.GetValue(model) is not null)
            {
                param.Add(new Tuple<string, string>("request.baureiheId",
                    ((Baureihe)prop.GetValue(model)).Id.ToString()));
            }

            if (prop.PropertyType == typeof(BaureiheGeneration) && prop.GetValue(model) is not null)
            {
                param.Add(new Tuple<string, string>("request.baureiheGenerationId",
                    ((BaureiheGeneration)prop.GetValue(model)).Id.ToString()));
            }

            if (prop.PropertyType == typeof(VehicleSearchModelKriterien))
            {
                // Each criteria property is flattened recursively, with its own name as the key
                // prefix.
                AddKriterien(prop.Name, prop.PropertyType, prop.GetValue(model), param);
            }
        }

		if (!string.IsNullOrWhiteSpace(model.Freitext))
		{
			param.Add(new Tuple<string, string>("request.freitext", model.Freitext));
		}

		// NurNeuwagen and the page size are sent on every call; bool.ToString gives True or False.
		param.Add(new Tuple<string, string>("request.nurNeuwagen", model.NurNeuwagen.ToString()));
        param.Add(new Tuple<string, string>("request.paging.anzahl", ApiConstants.TrefferProSeite));

        return param;
    }

    private List<Tuple<string, string>> GenerateSearchParameterHsnTsn(VehicleSearchHsnTsnModel model)
    {
        // No default filtering here: both values are sent as given, even when empty.
        var param = new List<Tuple<string, string>>
        {
            new("request.kriterien.hsnTsn.hsn", model.Hsn),
            new("request.kriterien.hsnTsn.tsn", model.Tsn)
        };
        return param;
    }

    private void AddKriterien(string propName, Type typ, object? obj, List<Tuple<string, string>> param)
    {
        if (obj is null)
        {
            return;
        }

        foreach (var prop in typ.GetProperties())
        {
            // Reference types other than string are either string lists, expanded to one parameter
            // per entry, or nested objects, recursed into with the path extended.
            if (prop.PropertyType.IsClass && prop.PropertyType != typeof(string))
            {
                if (prop.GetValue(obj, null) is List<string> nameList)
                {
	                foreach (var name in nameList)
                    {
                        // Entries are compared with the empty string, so empty entries are dropped
                        // and every other entry adds another parameter under the same key.
                        CreateParameter("request." + propName + "." + prop.Name, name, String.Empty, param);
                    }

                    continue;
                }

                // The path is passed on without the request prefix, which is added only when a
                // parameter is created; property B of nested object A under criteria C ends as
                // request.c.a.b after lowercasing.
                AddKriterien(propName + "." + prop.Name, prop.PropertyType, prop.GetValue(obj), param);
            }
            else
            {
                // Value types and strings are compared with a per-type placeholder; types such as
                // bool or double get null, so any non-null value of theirs is sent.
                var defaultValue = GetDefaultValue(prop.PropertyType);
                CreateParameter("request." + propName + "." + prop.Name, prop.GetValue(obj), defaultValue, param);
            }
        }
    }

    private void CreateParameter(string propName, object? propValue, object? defaultValue, List<Tuple<string, string>> param)
    {
	    if (propValue != null && !propValue.Equals(defaultValue))
	    {
		    // The whole key is lowercased; values come from ToString, which for numbers such as
		    // double follows the current culture.
		    param.Add(new Tuple<string, string>(propName.ToLower(), propValue.ToString()));
	    }
    }

    private object? GetDefaultValue(Type propType)
    {
	    if (propType == typeof(int))
	    {
		    // int.MinValue marks an unset int criterion, so that value itself is never sent.
		    return Int32.MinValue;
	    }
	    if (propType == typeof(string))
	    {
		    return FILTER_DEFAULT_VALUE;
	    }

	    return null;
    }

    private List<string> PrepareSchadstoffklassen(List<string> schadstoffklassen)
    {
		// sort descending
	    schadstoffklassen = schadstoffklassen.OrderByDescending(x => x).ToList();
        // first option is non filter
        return schadstoffklassen.Prepend(AllSchadstoffklassen).ToList();
    }

	/// <summary>
	/// some attributes delivered from backend were html encoded
	/// i.e. Porsche 711 Spyder was delivered as Porsche 711 Spyder &#40;Typ 718)
	/// as html doesn not support Maui's Label class, this function decodes the strings
	/// </summary>
    private IEnumerable<WunschautosData> ReplaceHtmlEncoding(IOrderedEnumerable<WunschautosData> wunschautosDatas)
    {
	    // Changes the items in place and returns the same ordered sequence; each item's Fahrzeuge
	    // must be non-null, since the inner loop enumerates it.
	    foreach (var wunschautosData in wunschautosDatas)
	    {
		    wunschautosData.MarkenBezeichnung = HttpUtility.HtmlDecode(wunschautosData.MarkenBezeichnung);
            wunschautosData.ModellBezeichnung = HttpUtility.HtmlDecode(wunschautosData.ModellBezeichnung);
            wunschautosData.BaureiheGenerationBezeichnung = HttpUtility.HtmlDecode(wunschautosData.BaureiheGenerationBezeichnung);
            wunschautosData.ModellVarianteBezeichnung = HttpUtility.HtmlDecode(wunschautosData.ModellVarianteBezeichnung);

            foreach (var fahrzeuge in wunschautosData.Fahrzeuge)
            {
	            fahrzeuge.FahrzeugName = HttpUtility.HtmlDecode(fahrzeuge.FahrzeugName);
            }
	    }

	    return wunschautosDatas;
    }
}
