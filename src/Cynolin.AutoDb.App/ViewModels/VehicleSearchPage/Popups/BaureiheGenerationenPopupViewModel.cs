/*
 * Backs a searchable popup list of model generations. The constructor keeps the full list and
 * shows it unfiltered. Each write to SearchText filters that full list again and switches between
 * the list and the empty-state view. The inherit command writes the chosen entry back to the
 * shared VehicleSearchPageViewModel and then pops the popup. The search page view model is only
 * written to here, never read.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.BaureiheGenerationen;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Maui.Devices;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;

public class BaureiheGenerationenPopupViewModel : BaseViewModel
{
    #region FIELDS  

    private readonly VehicleSearchPageViewModel _searchViewModel;

    /// <summary>
    /// Unfiltered source list. Every search filters this list rather than the last result, so
    /// shortening the search text widens the results again.
    /// </summary>
    private readonly List<BaureiheGeneration> _listAlleBaureiheGenerationen;
    private string _searchText;

    private double _collectionHeight;
    private bool _emptyStateVisible;
    private bool _listVisible = true;

    #endregion

    #region PROPERTIES

    public List<BaureiheGeneration> ListBaureiheGenerationen { get; set; }
    /// <summary>
    /// The setter does not store the value directly. It runs Search, which stores the text, filters
    /// again and updates visibility, so every binding update causes a new filter pass.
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

    public BaureiheGenerationenPopupViewModel(VehicleSearchPageViewModel searchViewModel, List<BaureiheGeneration> baureiheGenerationen, IDisplayService displayService)
    {
        _searchViewModel = searchViewModel;

        CloseCommand = new Command(async () => await ClosePopup());
        InheritCommand = new Command(async (obj) => await InheritAndClosePopup(obj));

        _listAlleBaureiheGenerationen = baureiheGenerationen;
        // Starts as the same list reference, so nothing is filtered until SearchText is first set.
        // ToggleEmptyState is not called here, so the list stays visible through the initial value
        // of _listVisible.
        ListBaureiheGenerationen = _listAlleBaureiheGenerationen;
        OnPropertyChanged(nameof(ListBaureiheGenerationen));
        CollectionHeight = displayService.CalculateRestHeight(DeviceDisplay.Current.MainDisplayInfo, 200);
    }

    #endregion

    #region PRIVATE METHODS

    private void Search(string value)
    {
        _searchText = value;
        // Keeps entries whose Bezeichnung contains the text, ignoring case under the invariant
        // culture. For example, "GEN" matches "Generation II".
        ListBaureiheGenerationen = _listAlleBaureiheGenerationen?
            .Where(x => x.Bezeichnung.Contains(SearchText, StringComparison.InvariantCultureIgnoreCase)).ToList();
        OnPropertyChanged(nameof(ListBaureiheGenerationen));
        ToggleEmptyState();
    }
    private async Task InheritAndClosePopup(object id)
    {
        // The command parameter arrives as an object, and Convert.ToInt32 turns a boxed number or
        // numeric string into the id. The lookup searches only the filtered list; an id not found
        // there sets SelectedBaureiheGeneration to null.
        var intId = Convert.ToInt32(id);
        _searchViewModel.SelectedBaureiheGeneration = ListBaureiheGenerationen.FirstOrDefault(x => x.Id == intId);
        await ClosePopup();
    }
    private async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }

    /// <summary>
    /// A null or empty filtered list hides the list and shows the empty state. Any entry does the
    /// reverse.
    /// </summary>
    private void ToggleEmptyState()
    {
        if(ListBaureiheGenerationen?.Any() == true)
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
