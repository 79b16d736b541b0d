/*
 * Drives the main page. On each navigation to it, it records the app version, then either sends a
 * first-run user to the walkthrough or loads suggested brands, parked cars and recently viewed
 * cars, and derives the visibility flags from them. The row view models for parked and recently
 * viewed cars call back into ShowCar and DeleteParked. While loading, the backing fields are
 * written directly and the change notifications are raised together at the end, so the view
 * refreshes in one batch per load, including after a caught failure.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Storage;
using Cynolin.AutoDb.Services.Ui;
using Cynolin.AutoDb.Services.VehicleSearch;
using Cynolin.AutoDb.Constants;

namespace Cynolin.AutoDb.ViewModels.MainPage;

public class MainPageViewModel : BaseViewModel, IQueryAttributable
{
    private readonly IVersionService _versionService;
    private readonly IAlertService _alertService;
    private readonly IMarkeService _markeService;
    private readonly ILastViewedCarsService _lastViewedCarsService;
    private readonly IParkingSpotService _parkingSpotService;

    /// <summary>
    /// InitializeView and DeleteParked assign these fields directly and raise the notifications
    /// themselves, while the public setters notify on each set.
    /// </summary>
    private List<Marke> _suggestedMarken;
    private ObservableCollection<LastViewedCarViewModel> _lastViewedCars;
    private ObservableCollection<ParkedCarViewModel> _parkedCars;
    private bool _placeHolderParkedCarsVisible;
    private bool _comparisonButtonVisible;
    private bool _lastViewedCarsVisible;

    public MainPageViewModel(IVersionService versionService,
        IAlertService alertService,
        IMarkeService markeService,
        ILastViewedCarsService lastViewedCarsService,
        IParkingSpotService
            parkingSpotService)
    {
        _versionService = versionService;
        _alertService = alertService;
        _markeService = markeService;
        _lastViewedCarsService = lastViewedCarsService;
        _parkingSpotService = parkingSpotService;


        // The route strings are the page class names that AppShell registers as routes.
        VehicleSearchCommand = new Command(async () =>
            await NavigateTo("VehicleSearchPage"));
        // The command parameter is passed on to VehicleSearchWithMarke, which treats it as a
        // Marke.
        VehicleSearchWithMarkeCommand = new Command(async (obj) =>
            await VehicleSearchWithMarke(obj));
        ShowMarkenListCommand = new Command(async () =>
            await NavigateTo("MarkenListPage"));
        ShowComparisonCommand = new Command(async () =>
            await NavigateTo("ComparisonPage"));
        MenuCommand = new Command(async () =>
            await NavigateTo("MenuPage"));
    }

    public List<Marke> SuggestedMarken
    {
        get => _suggestedMarken;
        set
        {
            _suggestedMarken = value;
            OnPropertyChanged(nameof(SuggestedMarken));
        }
    }


    public ObservableCollection<LastViewedCarViewModel> LastViewedCars
    {
        get => _lastViewedCars;
        set
        {
            _lastViewedCars = value;
            OnPropertyChanged(nameof(LastViewedCars));
        }
    }

    public ObservableCollection<ParkedCarViewModel> ParkedCars
    {
        get => _parkedCars;
        set
        {
            _parkedCars = value;
            OnPropertyChanged(nameof(ParkedCars));
        }
    }

    public bool PlaceholderParkedCarsVisible
    {
        get => _placeHolderParkedCarsVisible;
        set
        {
            _placeHolderParkedCarsVisible = value;
            OnPropertyChanged(nameof(PlaceholderParkedCarsVisible));
        }
    }

    public bool ComparisonButtonVisible
    {
        get => _comparisonButtonVisible;
        set
        {
            _comparisonButtonVisible = value;
            OnPropertyChanged(nameof(ComparisonButtonVisible));
        }
    }

    public bool LastViewedCarsVisible
    {
        get => _lastViewedCarsVisible;
        set
        {
            _lastViewedCarsVisible = value;
            OnPropertyChanged(nameof(LastViewedCarsVisible));
        }
    }

    public ICommand VehicleSearchCommand { get; private set; }
    public ICommand VehicleSearchWithMarkeCommand { get; private set; }
    public ICommand ShowMarkenListCommand { get; private set; }
    public ICommand ShowComparisonCommand { get; private set; }
    public ICommand MenuCommand { get; private set; }

    /// <summary>
    /// Every navigation to this page reloads it; the returned task is not awaited, and
    /// InitializeView handles its own failures.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        InitializeView();
    }

    public async Task InitializeView()
    {
        HandleVersion();

        // When the walkthrough is shown, nothing is loaded and the spinner is not touched, so the
        // lists load on a later call.
        if (!await DisplayWalkthroughOnFirstRun())
        {
            ShowSpinner(true);
            // The offline state is reset to false before each attempt and set to true only in the
            // catch, so a successful reload after a failure switches it back.
            ShowOffline(false);
            try
            {
                _suggestedMarken = await _markeService.FetchSuggestedMarken();

                _parkedCars = ParkedCarViewModel.ListToViewModelCollection(
                    await _parkingSpotService.ParkedCars(false),
                    this);
                _lastViewedCars = LastViewedCarViewModel.ListToViewModelCollection(
                    await _lastViewedCarsService.LastViewedCars(),
                    this);

                // Zero parked cars gives placeholder true and comparison button false. Two parked
                // cars give placeholder false and button true. The recently viewed section shows
                // only when that list is non-empty.
                _placeHolderParkedCarsVisible = _parkedCars.Count <= 0;
                _comparisonButtonVisible = !_placeHolderParkedCarsVisible;
                _lastViewedCarsVisible = _lastViewedCars.Count > 0;
            }
            catch (Exception)
            {
                // If a fetch fails, offline or otherwise, fields keep whatever values they had
                // before; notifications below still fire for them.
                ShowOffline(true);
            }

            OnPropertyChanged(nameof(SuggestedMarken));
            OnPropertyChanged(nameof(ComparisonButtonVisible));
            OnPropertyChanged(nameof(PlaceholderParkedCarsVisible));
            OnPropertyChanged(nameof(ParkedCars));
            OnPropertyChanged(nameof(LastViewedCars));
            OnPropertyChanged(nameof(LastViewedCarsVisible));

            // Reached after both a success and a caught failure, so the spinner is switched off in
            // either case.
            ShowSpinner(false);
        }
    }


    public async Task ShowCar(FahrzeugModel fahrzeug)
    {
        // The vehicle is passed as a navigation parameter under the key "FahrzeugModel".
        await NavigateTo("VehicleDetailPage", new Dictionary<string, object>
        {
            {
                "FahrzeugModel", fahrzeug
            }
        });
    }

    public async Task DeleteParked(FahrzeugModel fahrzeug)
    {
        // Nothing changes unless the user confirms. On confirmation, the parked list is rebuilt
        // from the service rather than one row being removed, which also moves the hidden
        // separator to the new last row.
        var delete = await _alertService.ShowConfirmationAsync(
            AlertConstants.TitleDelete,
            AlertConstants.TextDeleteParked,
            "Ja",
            "Nein");

        if (delete)
        {
            _parkingSpotService.RemoveCar(fahrzeug);

            _parkedCars = ParkedCarViewModel.ListToViewModelCollection(
                await _parkingSpotService.ParkedCars(false),
                this);
            // Uses the same flag rules as InitializeView, and the recently viewed list is left as
            // it is.
            _placeHolderParkedCarsVisible = _parkedCars.Count <= 0;
            OnPropertyChanged(nameof(PlaceholderParkedCarsVisible));
            _comparisonButtonVisible = !_placeHolderParkedCarsVisible;
            OnPropertyChanged(nameof(ComparisonButtonVisible));
            OnPropertyChanged(nameof(ParkedCars));
        }
    }

    void HandleVersion()
    {
        _versionService.SetCurrentVersionToStorage();
    }

    /// <summary>
    /// Returns true only after navigating to the walkthrough and disabling the first-run flag, and
    /// InitializeView then skips loading.
    /// </summary>
    async Task<bool> DisplayWalkthroughOnFirstRun()
    {
        if (_versionService.IsFirstRun())
        {
            await NavigateTo("WalkthroughPage");
            _versionService.DisableFirstRun();
            return true;
        }

        return false;
    }

    private async Task VehicleSearchWithMarke(object obj)
    {
        // A Marke whose Id equals int.MaxValue opens the full brand list instead of a search. Any
        // other Marke is passed to the search page under the key "Marke".
        if ((obj as Marke).Id == int.MaxValue)
        {
            await NavigateTo("MarkenListPage");
            return;
        }

        var pageParams = new Dictionary<string, object>()
        {
            { "Marke", obj as Marke }
        };
        await NavigateTo("VehicleSearchPage", pageParams);
    }
}
