/*
 * Drives the popup for picking a model series from a searchable list. The full list passed to the
 * constructor is kept apart from the displayed list. Setting SearchText rebuilds the displayed
 * list from the full one and flips the list and empty-state flags. Choosing an entry stores it as
 * SelectedBaureihe on the search page view model, then removes the topmost popup.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Maui.Devices;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;

public class BaureihenPopupViewModel : BaseViewModel
{

    #region FIELDS  

    private readonly VehicleSearchPageViewModel _searchViewModel;

    /// <summary>
    /// Full list as received; filtering always starts from here, so earlier searches never narrow
    /// later ones.
    /// </summary>
    private readonly List<Baureihe> _listAlleBaureihen;
    private string _searchText;

    private double _collectionHeight;
    private bool _emptyStateVisible;
    private bool _listVisible = true;

    #endregion

    #region PROPERTIES

    public List<Baureihe> ListBaureihen { get; set; }
    /// <summary>
    /// Writes go through Search, so the stored text and the filtered list always change together.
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

    public BaureihenPopupViewModel(VehicleSearchPageViewModel searchViewModel, List<Baureihe> baureihen, IDisplayService displayService)
    {
        _searchViewModel = searchViewModel;

        CloseCommand = new Command(async () => await ClosePopup());
        InheritCommand = new Command(async (obj) => await InheritAndClosePopup(obj));

        _listAlleBaureihen = baureihen;
        // Shares the incoming list reference and is shown unfiltered. The list flags keep their
        // initial values until the first search.
        ListBaureihen = _listAlleBaureihen;
        OnPropertyChanged(nameof(ListBaureihen));
        CollectionHeight = displayService.CalculateRestHeight(DeviceDisplay.Current.MainDisplayInfo, 200);
    }

    #endregion

    #region PRIVATE METHODS

    private void Search(string value)
    {
        _searchText = value;
        // Case-insensitive substring match on Bezeichnung. A search for "ser" keeps "Serie 3" and
        // drops entries without that text.
        ListBaureihen = _listAlleBaureihen?
            .Where(x => x.Bezeichnung.Contains(SearchText, StringComparison.InvariantCultureIgnoreCase)).ToList();
        OnPropertyChanged(nameof(ListBaureihen));
        ToggleEmptyState();
    }
    private async Task InheritAndClosePopup(object id)
    {
        // The id is looked up in the currently filtered list only. A missing id stores null as the
        // selected series before the popup closes.
        var intId = Convert.ToInt32(id);
        _searchViewModel.SelectedBaureihe = ListBaureihen.FirstOrDefault(x => x.Id == intId);
        await ClosePopup();
    }
    private async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }

    /// <summary>
    /// An empty or null result switches to the empty-state view; otherwise the list is shown and
    /// the empty state hidden.
    /// </summary>
    private void ToggleEmptyState()
    {
        if(ListBaureihen?.Any() == true)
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
