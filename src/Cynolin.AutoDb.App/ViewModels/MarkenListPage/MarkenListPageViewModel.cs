/*
 * Loads the brand list from the brand service, drops one entry by its Id, and keeps the full
 * result so the search text can filter it without another load. ListMarken holds either that full
 * list or a filtered copy of it. Every change to ListMarken is followed by ToggleEmptyState, which
 * switches between the list and the empty view. A failed load switches to the offline view
 * instead. The grid's column count and height come from the display service and the main display's
 * metrics; both are computed in the constructor, and CalculateElementsPerRow is public so it can
 * be run again.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Ui;
using Cynolin.AutoDb.Services.VehicleSearch;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace Cynolin.AutoDb.App.ViewModels.MarkenListPage;

public class MarkenListPageViewModel : BaseViewModel
{
    #region Private Members

    private readonly IMarkeService _markeService;
    private readonly IDisplayService _displayService;
    /// <summary>
    /// Unfiltered result of the last successful load. Search filters this list, not the one
    /// currently shown, so shortening the search text widens the results again. It stays null until
    /// a load succeeds, and a search before then yields null and the empty view.
    /// </summary>
    private List<Marke> _listAlleMarken;
    private string _searchText;
    private double _collectionHeight;
    private bool _emptyStateVisible;
    private int _elementsPerRow = 3;
    private bool _listVisible = true;

    #endregion
    
    #region Constructor

    public MarkenListPageViewModel(IMarkeService markeService, IDisplayService displayService)
    {
        _markeService = markeService;
        _displayService = displayService;
        VehicleSearchWithMarkeCommand = new Command(async (obj) =>
            await VehicleSearchWithMarke(obj));
        
        CalculateElementsPerRow();
        // always in Portrait
        CollectionHeight = _displayService.CalculateRestHeightForPortrait(DeviceDisplay.Current.MainDisplayInfo, 100);
        // FetchMarken is started without awaiting it, so the constructor returns while the load
        // runs. The spinner, list and offline state update when the load finishes.
        FetchMarken();
    }
    
    #endregion

    #region Properties

    public List<Marke> ListMarken { get; set; }
    public string SearchText
    {
        get => _searchText;
        // The setter does more than store the value: Search assigns the field, refilters and
        // raises ListMarken, so reading SearchText afterwards returns the new text.
        set => Search(value);
    }
    
    public double CollectionHeight 
    {
        get => _collectionHeight;
        set
        {
            _collectionHeight = value;
            OnPropertyChanged(nameof(CollectionHeight));
        }
    }

    public int ElementsPerRow
    {
        get => _elementsPerRow;
        set
        {
            _elementsPerRow = value;
            OnPropertyChanged(nameof(ElementsPerRow));
        }
    }

    public bool ListVisible
    {
        get => _listVisible;
        set
        {
            _listVisible = value;
            OnPropertyChanged(nameof(ListVisible));
        }
    }

    public bool EmptyStateVisible
    {
        get => _emptyStateVisible;
        set
        {
            _emptyStateVisible = value;
            OnPropertyChanged(nameof(EmptyStateVisible));
        }
    }

    public ICommand VehicleSearchWithMarkeCommand { get; private set; }
    
    #endregion

    #region Public Methods

    public async Task UpdateViewData()
    {
        await FetchMarken();
    }

    public void CalculateElementsPerRow()
    {
        double frameWidth = _displayService.CalculateRestWidthForPortrait(DeviceDisplay.Current.MainDisplayInfo, 32);
        // The column count is the available width divided by 117, rounded to the nearest integer.
        // For example, 380 / 117 ≈ 3.25 gives 3 and 420 / 117 ≈ 3.59 gives 4. The field is written
        // directly and the notification is raised below.
        _elementsPerRow = Convert.ToInt32(frameWidth / 117);

        try
        {
            // A NullReferenceException from raising the notification is swallowed, so the computed
            // column count is kept even then.
            OnPropertyChanged(nameof(ElementsPerRow));
        }
        catch (NullReferenceException)
        {
        }
    }
    
    #endregion

    #region Private Methods
    
    private void Search(string value)
    {
        ShowSpinner(true);
        
        _searchText = value;
        // Case-insensitive substring match on Bezeichnung, so the text "xy" matches "AXYZ".
        ListMarken = _listAlleMarken?
            .Where(x => x.Bezeichnung.Contains(SearchText, StringComparison.InvariantCultureIgnoreCase))
            .ToList();

        OnPropertyChanged(nameof(ListMarken));
        ToggleEmptyState();
        ShowSpinner(false);
    }

    private void ToggleEmptyState()
    {
        if (ListMarken == null || !ListMarken.Any())
        {
            ListVisible = false;
            EmptyStateVisible = true;
        }
        else
        {
            ListVisible = true;
            EmptyStateVisible = false;
        }
    }

    private async Task FetchMarken()
    {
        ShowSpinner(true);
        try
        {
            List<Marke> allBrands = [];
            List<Marke>? markeList = await _markeService.FetchMarken();

            // i.a.W. filter out brand "Einschränkungen" with Id = 2147483647
            allBrands.AddRange(markeList.Where(x => x.Id != int.MaxValue));

            _listAlleMarken = allBrands;
            // The shown list is the same instance as the full list until the next search replaces
            // it with a filtered copy.
            ListMarken = _listAlleMarken;
            OnPropertyChanged(nameof(ListMarken));
            ToggleEmptyState();
        }
        // Any failed load, a lost connection or a missing brand list, shows the offline view.
        catch (Exception)
        {
            // Only the offline view and the spinner change here, so whatever list was shown before
            // the failed load stays in place.
            ShowOffline(true);
            ShowSpinner(false);
            return;
        }
        
        ShowOffline(false);
        ShowSpinner(false);
    }
    
    private async Task VehicleSearchWithMarke(object obj)
    {
        // obj arrives as the tapped item. Anything that is not a Marke is passed under the "Marke"
        // key as null.
        Dictionary<string, object> keyValuePairs = new()
        {
            { "Marke", obj as Marke}
        };
        await NavigateTo("VehicleSearchPage", keyValuePairs);
    }
    
    #endregion

}
