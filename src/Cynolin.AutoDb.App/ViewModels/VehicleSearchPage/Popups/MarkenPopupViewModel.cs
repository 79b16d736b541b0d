/*
 * Runs the brand picker popup. It holds the complete brand list, exposes a filtered copy that is
 * rebuilt on each SearchText change, and toggles an empty-state view when nothing matches. The
 * inherit command resolves the tapped id against the filtered list, stores the match as
 * SelectedMarke on the search page view model, and closes the popup through the Mopups stack.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Maui.Devices;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;

public class MarkenPopupViewModel : BaseViewModel
{

    #region FIELDS  

    private readonly VehicleSearchPageViewModel _searchViewModel;

    /// <summary>
    /// Complete brand list; each search filters from this list, never from the previous result.
    /// </summary>
    private readonly List<Marke> _listAlleMarken;
    private string _searchText;

    private double _collectionHeight;
    private bool _emptyStateVisible;
    private bool _listVisible = true;

    #endregion

    #region PROPERTIES

    public List<Marke> ListMarken { get; set; }
    /// <summary>
    /// Assigning routes through Search, so filtering and the visibility update run on every change.
    /// </summary>
    public string SearchText { get => _searchText; set => Search(value); }
    public double CollectionHeight
    {
        get => _collectionHeight;
        set { _collectionHeight = value; OnPropertyChanged(nameof(CollectionHeight)); }
    }
    public bool ListVisible { get => _listVisible; set { _listVisible = value; OnPropertyChanged(nameof(ListVisible)); } }
    public bool EmptyStateVisible { get => _emptyStateVisible; set { _emptyStateVisible = value; OnPropertyChanged(nameof(EmptyStateVisible));} }

    #endregion


    #region COMMANDS
    public ICommand CloseCommand { get; private set; }
    public ICommand InheritCommand { get; private set; }

    #endregion

    #region CTOR

    public MarkenPopupViewModel(VehicleSearchPageViewModel searchViewModel, List<Marke> marken, IDisplayService displayService)
    {
        _searchViewModel = searchViewModel;

        CloseCommand = new Command(async () => await ClosePopup());
        InheritCommand = new Command(async (obj) => await InheritAndClosePopup(obj));

        _listAlleMarken = marken;
        // Initially the displayed list is the full list itself, and the list view is visible by
        // default.
        ListMarken = _listAlleMarken;
        OnPropertyChanged(nameof(ListMarken));
        CollectionHeight = displayService.CalculateRestHeight(DeviceDisplay.Current.MainDisplayInfo, 200);
    }

    #endregion

    #region PRIVATE METHODS

    private void Search(string value)
    {
        _searchText = value;
        // Filters by Bezeichnung with an invariant-culture, case-insensitive Contains. For
        // example, "au" keeps "Audi".
        ListMarken = _listAlleMarken?
            .Where(x => x.Bezeichnung.Contains(SearchText, StringComparison.InvariantCultureIgnoreCase)).ToList();
        OnPropertyChanged(nameof(ListMarken));
        ToggleEmptyState();
    }
    private async Task InheritAndClosePopup(object id)
    {
        // The command parameter is converted to int and matched against the filtered brands. If no
        // match is found, SelectedMarke becomes null.
        var intId = Convert.ToInt32(id);
        _searchViewModel.SelectedMarke = ListMarken.FirstOrDefault(x => x.Id == intId);
        await ClosePopup();
    }
    private async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }

    private void ToggleEmptyState()
    {
        // An empty filtered list shows the empty state and hides the list.
        if(ListMarken.Any())
        {
            ListVisible = true;
            EmptyStateVisible = false;
            return;
        }

        ListVisible = false;
        EmptyStateVisible = true;
    }

    #endregion
}
