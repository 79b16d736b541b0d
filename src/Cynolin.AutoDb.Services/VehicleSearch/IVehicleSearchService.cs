/*
 * Runs vehicle searches from either a Fahrzeugdaten model or an HSN/TSN model, returning matching
 * WunschautosData or only a count. It also loads the available search filters.
 */
using Cynolin.AutoDb.Models.App.VehicleSearch;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.Services.VehicleSearch;

public interface IVehicleSearchService
{
    Task<IEnumerable<WunschautosData>?> FetchVariantenMitFahrzeuge(VehicleSearchFahrzeugdatenModel model);
    Task<IEnumerable<WunschautosData>?> FetchVariantenMitFahrzeuge(VehicleSearchHsnTsnModel model);
    Task<int> FetchAnzahlFahrzeuge(VehicleSearchFahrzeugdatenModel model);
    Task<int> FetchAnzahlFahrzeuge(VehicleSearchHsnTsnModel model);
    Task<SuchfilterData> FetchSuchfilter();
    string AllSchadstoffklassen { get; }
}
