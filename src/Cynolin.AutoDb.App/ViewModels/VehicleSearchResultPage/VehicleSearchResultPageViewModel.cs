using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynolin.AutoDb.App.Pages.VehicleSearchResult.Popups;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage.Popups;
using Cynolin.AutoDb.Models.App.VehicleSearch;
using Cynolin.AutoDb.Models.App.VehicleSearch.Enums;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Ui;
using Cynolin.AutoDb.Services.VehicleSearch;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage
{
    /// <summary>
    /// Result page of the vehicle search. It runs the search the search page handed over and shows
    /// the hits either grouped by model line or as one list ordered by list price.
    /// </summary>
    public class VehicleSearchResultPageViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// No order chosen yet: the groups stay in the order the service delivers them, the chip
        /// shows the placeholder "Sortieren nach" and the sort popup preselects nothing.
        /// </summary>
        private const SortOption _UNSORTIERT = (SortOption)(-1);

        private readonly IVehicleSearchService _searchService;
        private readonly IParkingSpotService _parkingSpotService;
        private readonly IAlertService _alertService;
        private readonly IAssetUrlService _assetUrlService;

        private SearchType _searchType;
        private VehicleSearchFahrzeugdatenModel _searchModelFahrzeugdaten = new VehicleSearchFahrzeugdatenModel();
        private VehicleSearchHsnTsnModel _searchModelHsnTsn = new VehicleSearchHsnTsnModel();

        /// <summary>
        /// One group per delivered model variant, in the service's order. The rows are built once
        /// per search, so sorting only reorders them.
        /// </summary>
        private List<VehicleSearchResultModelByBaureihe> _gruppen = new List<VehicleSearchResultModelByBaureihe>();

        private SortOption _sortOption = _UNSORTIERT;
        private ObservableCollection<FahrzeugeEntryViewModel> _listViewData = new ObservableCollection<FahrzeugeEntryViewModel>();
        private ObservableCollection<VehicleSearchResultModelByBaureihe> _listViewDataByBaureihe = new ObservableCollection<VehicleSearchResultModelByBaureihe>();
        private bool _listByVehicleVisible;
        private bool _listByBaureiheVisible = true;

        public VehicleSearchResultPageViewModel(IVehicleSearchService searchService,
            IParkingSpotService parkingSpotService,
            IAlertService alertService,
            IAssetUrlService assetUrlService)
        {
            _searchService = searchService;
            _parkingSpotService = parkingSpotService;
            _alertService = alertService;
            _assetUrlService = assetUrlService;

            BackToMainCommand = new Command(async () => await BackToMain());
            BackToSearchCommand = new Command(async () => await BackToSearch());
            ShowSortCommand = new Command(async () => await ShowSortPopup());
            ShowComparisonCommand = new Command(async () => await ShowComparison());
        }

        /// <summary>
        /// Reads the three keys of the search page. Only a model marked dirty by a new search is
        /// searched again; a repeated call with the same, already searched model keeps the list.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("SearchType"))
            {
                _searchType = (SearchType)query["SearchType"];
            }

            if (query.ContainsKey("VehicleSearchFahrzeugdatenModel"))
            {
                _searchModelFahrzeugdaten = query["VehicleSearchFahrzeugdatenModel"] as VehicleSearchFahrzeugdatenModel;
            }

            if (query.ContainsKey("VehicleSearchHsnTsnModel"))
            {
                _searchModelHsnTsn = query["VehicleSearchHsnTsnModel"] as VehicleSearchHsnTsnModel;
            }

            bool isDirty = _searchType == SearchType.Fahrzeugdaten
                ? _searchModelFahrzeugdaten?.IsDirty == true
                : _searchModelHsnTsn?.IsDirty == true;

            if (isDirty)
            {
                // Not awaited; offline failures are handled inside.
                UpdateViewData();
            }
        }

        public ICommand BackToMainCommand { get; private set; }
        public ICommand BackToSearchCommand { get; private set; }
        public ICommand ShowSortCommand { get; private set; }
        public ICommand ShowComparisonCommand { get; private set; }

        public ObservableCollection<FahrzeugeEntryViewModel> ListViewData
        {
            get => _listViewData;
            set
            {
                _listViewData = value;
                OnPropertyChanged(nameof(ListViewData));
            }
        }

        public ObservableCollection<VehicleSearchResultModelByBaureihe> ListViewDataByBaureihe
        {
            get => _listViewDataByBaureihe;
            set
            {
                _listViewDataByBaureihe = value;
                OnPropertyChanged(nameof(ListViewDataByBaureihe));
            }
        }

        public bool ListByVehicleVisible
        {
            get => _listByVehicleVisible;
            set
            {
                _listByVehicleVisible = value;
                OnPropertyChanged(nameof(ListByVehicleVisible));
            }
        }

        public bool ListByBaureiheVisible
        {
            get => _listByBaureiheVisible;
            set
            {
                _listByBaureiheVisible = value;
                OnPropertyChanged(nameof(ListByBaureiheVisible));
            }
        }

        public string SortOptionText => _sortOption.SortOptionText();

        /// <summary>
        /// Set by the sort popup when the user confirms; the new order is applied at once.
        /// </summary>
        public SortOption TempSortOption
        {
            get => _sortOption;
            set
            {
                _sortOption = value;
                OnPropertyChanged(nameof(SortOptionText));
                Sort();
            }
        }

        /// <summary>
        /// Runs the search of the chosen model and shows the result in the current order. Also the
        /// page's retry after an offline failure, which then searches again.
        /// </summary>
        public async Task UpdateViewData()
        {
            ShowOffline(false);
            ShowSpinner(true);

            try
            {
                IEnumerable<WunschautosData> result;
                if (_searchType == SearchType.Fahrzeugdaten)
                {
                    result = await _searchService.FetchVariantenMitFahrzeuge(_searchModelFahrzeugdaten);
                    _searchModelFahrzeugdaten.IsDirty = false;
                }
                else
                {
                    result = await _searchService.FetchVariantenMitFahrzeuge(_searchModelHsnTsn);
                    _searchModelHsnTsn.IsDirty = false;
                }

                // The service returns null when nothing matches, which gives empty lists.
                _gruppen = (result ?? Enumerable.Empty<WunschautosData>()).Select(CreateGruppe).ToList();
                Sort();
            }
            catch (InternetException)
            {
                ShowOffline(true);
            }

            ShowSpinner(false);
        }

        public async Task GoToCarDetails(Fahrzeuge fahrzeug)
        {
            // The detail page needs only the id, read under the key "Fahrzeuge".
            await NavigateTo("VehicleDetailPage", new Dictionary<string, object>
            {
                { "Fahrzeuge", fahrzeug }
            });
        }

        public async Task ShowComparison()
        {
            await NavigateTo("ComparisonPage");
        }

        /// <summary>
        /// All rows of a group share the group's preview image.
        /// </summary>
        private VehicleSearchResultModelByBaureihe CreateGruppe(WunschautosData variante)
        {
            string imageUrl = _assetUrlService.BuildFahrzeugImageUrl(variante.Bild?.Name, false);
            int anzahl = variante.Fahrzeuge.Count;

            return new VehicleSearchResultModelByBaureihe
            {
                ImageUrl = imageUrl,
                Bezeichnung = $"{variante.MarkenBezeichnung} {variante.ModellVarianteBezeichnung}",
                Baujahr = variante.Baujahr,
                AnzahlFahrzeuge = anzahl == 1 ? "1 Fahrzeug" : $"{anzahl} Fahrzeuge",
                Fahrzeuge = FahrzeugeEntryViewModel.ListToViewModelCollection(variante.Fahrzeuge, imageUrl, this,
                    _parkingSpotService, _alertService)
            };
        }

        /// <summary>
        /// Name orders show the groups, price orders one list of all rows; without a chosen order the
        /// groups keep the service's order. Separators are marked again after every sort.
        /// </summary>
        private void Sort()
        {
            switch (_sortOption)
            {
                case SortOption.ListPriceAscending:
                    ShowList(_gruppen.SelectMany(g => g.Fahrzeuge).OrderBy(f => f.Fahrzeug.Listenpreis));
                    break;
                case SortOption.ListPriceDescending:
                    ShowList(_gruppen.SelectMany(g => g.Fahrzeuge).OrderByDescending(f => f.Fahrzeug.Listenpreis));
                    break;
                case SortOption.GroupedByBaureiheNameAscending:
                    ShowGruppen(_gruppen.OrderBy(g => g.Bezeichnung));
                    break;
                case SortOption.GroupedByBaureiheNameDescending:
                    ShowGruppen(_gruppen.OrderByDescending(g => g.Bezeichnung));
                    break;
                default:
                    ShowGruppen(_gruppen);
                    break;
            }
        }

        private void ShowList(IEnumerable<FahrzeugeEntryViewModel> rows)
        {
            ListViewData = new ObservableCollection<FahrzeugeEntryViewModel>(rows);
            FahrzeugeEntryViewModel.MarkSeparatorAfterSort(ListViewData);
            ListByBaureiheVisible = false;
            ListByVehicleVisible = true;
        }

        private void ShowGruppen(IEnumerable<VehicleSearchResultModelByBaureihe> gruppen)
        {
            ListViewDataByBaureihe = new ObservableCollection<VehicleSearchResultModelByBaureihe>(gruppen);
            VehicleSearchResultModelByBaureihe.MarkSeparatorAfterSort(ListViewDataByBaureihe);
            ListByVehicleVisible = false;
            ListByBaureiheVisible = true;
        }

        private async Task ShowSortPopup()
        {
            if (SpinnerVisible)
            {
                return;
            }

            await MopupService.Instance.PushAsync(new SortPopup(new SortPopupViewModel(_sortOption, this)));
        }

        /// <summary>
        /// Hands the vehicle data model back, so the search page keeps its criteria instead of
        /// starting afresh for the make it was opened with.
        /// </summary>
        private async Task BackToSearch()
        {
            await NavigateTo("..", new Dictionary<string, object>
            {
                { "VehicleSearchFahrzeugdatenModel", _searchModelFahrzeugdaten }
            });
        }
    }
}
