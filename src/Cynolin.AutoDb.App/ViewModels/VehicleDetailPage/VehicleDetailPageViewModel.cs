/*
 * Drives the vehicle detail page: it takes a vehicle through shell query attributes, either as a
 * Fahrzeuge object carrying an id or as a ready FahrzeugModel, loads it from IFahrzeugService in
 * two stages and turns the result into bindable properties. Base data is shown first: parking
 * state, the autotest section, image mode and 360 view availability. FetchRemainingData then
 * supplies the rest, and LoadRemainingData fills the technical, used-car, range, crash, eco and
 * recall sections, then sets _fullyLoaded. The sections that get filled depend on DisplayState,
 * which DisplayModule rebuilds from the selected module's name before all sections are reloaded
 * from the model already fetched. When a fetch throws InternetException, the failing step and id
 * are kept in _failedMethod and _idToLoad so RecoverAfterInternetException can rerun that step.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cynolin.AutoDb.App.Pages.VehicleDetailPage.Popups;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.App.ParkingSpot.Enums;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Crashtest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Ecotest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Gebrauchtwageninfos;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Kosten;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.TechnischeDaten;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Fahrzeug;
using Cynolin.AutoDb.Services.Storage;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Mopups.Services;
using AutotestBaureiheTest = Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest.BaureiheTest;
using File = System.IO.File;
using FileMode = System.IO.FileMode;
using FileStream = System.IO.FileStream;
using HttpClient = System.Net.Http.HttpClient;
using IDeviceInfo=Microsoft.Maui.Devices.IDeviceInfo;
using Path = System.IO.Path;
using Task = System.Threading.Tasks.Task;
using Cynolin.AutoDb.Constants;

namespace Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;

/// <summary>
///     Implements the logic for the <see cref="Pages.VehicleDetailPage.VehicleDetailPage" />
/// </summary>
public class VehicleDetailPageViewModel : BaseViewModel, IQueryAttributable
{
    private readonly IAlertService _alertService;
    private readonly IDeviceInfo _deviceInfo;
    private readonly IDisplayService _displayService;
    private readonly IParkingSpotService _parkingSpotService;
    private readonly ILastViewedCarsService _lastViewedCarsService;
    private readonly ExternalUrls _externalUrls;
    private readonly IFahrzeugService _fahrzeugService;
    private readonly ILogger<VehicleDetailPageViewModel> _logger;
    private const double _DATAHEADER_HEIGHT = 56.0;
    private const double _DATAROW_HEIGHT = 55.0;
    private FahrzeugAutotestsModel _autotests = new();
    private BaureiheTest _baureiheEcoTest;
    private ObservableCollection<FahrzeugCrashtestErgebnisItemModel> _crashtest;
    private FahrzeugFazitModel _fazit;
    /// <summary>
    /// Records which loading step last threw InternetException; RecoverAfterInternetException
    /// switches on it to rerun that step.
    /// </summary>
    private FailedMethod _failedMethod;
    private FahrzeugModel _fahrzeug = new();
    private GebrauchtwagenData _gebrauchtwageninfo = new();
    /// <summary>
    /// Id needed to rerun TryToFetchData or LoadVehicleDetailPageByAutotest; it is written only in
    /// their catch blocks.
    /// </summary>
    private int _idToLoad;
    private bool _isParked;
    private double _maximumContentWidth;
    /// <summary>
    /// Set at the end of LoadRemainingData and never cleared in this class;
    /// ShowFahrzeugdatenAuswahlPopup polls it before opening.
    /// </summary>
    private bool _fullyLoaded;
    private FahrzeugPanneRueckrufeModel _panneRueckruf = new();
    private int _reichweiteElektrisch;
    /// <summary>
    /// Section flags read by the Load* methods to decide whether to fill their section;
    /// DisplayModule replaces the whole object.
    /// </summary>
    private FahrzeugModulesDisplayState _displayState = new();
    private string _vehicleImgLargeViewUrl;
    private double _vehicleImgWidth;
    
    /// <summary>
    /// Hints if an image shall be displayed as a single instance or as a carousel.
    /// </summary>
    private bool _singleImageMode;

    /// <summary>
    /// Url of the single image. It is only used in SingleImage mode.
    /// </summary>
    private string _singleImageUrl;

    /// <summary>
    /// Module that drives DisplayState; its setter triggers a full reload of the sections.
    /// </summary>
    private FahrzeugModuleDisplayData _selectedModule = new();
    /// <summary>
    /// Holds a choice until WaitAndLoadModule copies it into SelectedModule after a short delay.
    /// </summary>
    private FahrzeugModuleDisplayData _tempSelectedModule = new();
    private ObservableCollection<TechnischeDatenGruppen> _technischeDatenListe;
    private KostenLaufzeit _kostenLaufzeit;
    private double _vehicleImgHeight;
    public bool _visibleReichweitenrechner;
    private bool _vrVisible;

    /// <summary>
    /// Stores the services, unwraps the configured external URLs and binds the commands; commands
    /// with a parameter pass it on to their handler unchanged.
    /// </summary>
    public VehicleDetailPageViewModel(IFahrzeugService fahrzeugService, IAlertService alertService,
        ILastViewedCarsService lastViewedCarsService, IParkingSpotService parkingSpotService, IDisplayService displayService,
        ILogger<VehicleDetailPageViewModel> logger, IOptions<ExternalUrls> externalUrls, IDeviceInfo deviceInfo)
    {
        _fahrzeugService = fahrzeugService;
        _alertService = alertService;
        _lastViewedCarsService = lastViewedCarsService;
        _parkingSpotService = parkingSpotService;
        _displayService = displayService;
        _logger = logger;
        _externalUrls = externalUrls.Value;
        _deviceInfo = deviceInfo;

        BackToMainCommand = new Command(async () => await BackToMain());
        ParkCommand = new Command(Park);
        FahrzeugdatenAuswahlPopupCommand = new Command(async void () => await ShowFahrzeugdatenAuswahlPopup());
        TestergebnisCommand = new Command(() => ShowTestergebnisse());
        ZielgruppencheckCommand = new Command(() => ShowTestergebnisse(false));
        // The PDF URL is read when the command runs, so it follows whichever autotest is loaded at
        // that moment.
        AutotestPdfTestberichtCommand =
            new Command(async void () => await ShowPdf(Autotests.LoadedAutotest.TestObjekt.PdfUrl));
        AutotestWeitereInfosCommand = new Command(async void () => await OpenWeitereInfoPage());
        BerechnungWeitereInfosCommand = new Command(async void () => await OpenBerechnungInfoPage());
        FazitMehrlesenCommand = new Command(ShowGanzesFazit);
        RemoveCarCommand = new Command(RemoveCar);
        ShowComparisonCommand = new Command(async void () => await ShowComparison());
        MaengelmeldungCommand = new Command(async void () => await ShowMaengelmeldung());
        ShowVrCommand = new Command(async void () => await ShowVr());
        OptionsCommand = new Command(async void () => await ShowOptionsPopup());
        LargeViewCommand = new Command(async void (obj) => await ShowLargeViewPopup(obj));
        GoToCarDetailsCommand = new Command(async void (obj) => await LoadVehicleDetailPageByAutotest(obj));
        ReichweitenrechnerCommand = new Command(async void () => await ShowReichweitenrechner());
        ReichweitenrechnerInfoCommand = new Command(async void () => await ShowReichweitenrechnerInfo());
        // Like the autotest PDF, the URL is taken from Gebrauchtwageninfo at the time of the tap.
        GebrauchtwageninfoPdfCommand =
            new Command(async void () => await ShowPdf(Gebrauchtwageninfo.PdfUrl));
        MaximumContentWidth = 9999.0;

        // Image size is computed only once here, while the legend widths are recomputed on each
        // display info change.
        CalculatePannenLegendeDimensions();
        CalculateImageDimensions();

        DeviceDisplay.Current.MainDisplayInfoChanged += Current_MainDisplayInfoChanged;
    }

    /// <summary>
    /// Handles display changes such as rotation; only the recall legend widths are recalculated,
    /// not the image size.
    /// </summary>
    private void Current_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
    {
        CalculatePannenLegendeDimensions();
    }

    public string VehicleImgLargeViewUrl
    {
        get => _vehicleImgLargeViewUrl;
        set
        {
            _vehicleImgLargeViewUrl = value;
            OnPropertyChanged();
        }
    }

    public double VehicleImgWidth
    {
        get => _vehicleImgWidth;
        set
        {
            _vehicleImgWidth = value;
            OnPropertyChanged();
        }
    }

    public double VehicleImgHeight
    {
        get => _vehicleImgHeight;
        set
        {
            _vehicleImgHeight = value;
            OnPropertyChanged();
        }
    }

    public bool SingleImageMode
    {
        get => _singleImageMode;
        set
        {
            _singleImageMode = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Inverse of SingleImageMode over the same field, so bindings can show the carousel directly;
    /// DetermineImageMode raises notifications for both names because changing one changes the
    /// other.
    /// </summary>
    public bool MultiImageMode
    {
        get => !_singleImageMode;
        set
        {
            _singleImageMode = !value;
            OnPropertyChanged();
        }
    }

    public string SingleImageUrl
    {
        get => _singleImageUrl;
        set
        {
            _singleImageUrl = value;
            OnPropertyChanged();
        }
    }


    public ObservableCollection<FahrzeugCrashtestErgebnisItemModel> Crashtest
    {
        get => _crashtest;
        set
        {
            _crashtest = value;
            OnPropertyChanged();
        }
    }

    public FahrzeugPanneRueckrufeModel PanneRueckruf
    {
        get => _panneRueckruf;
        set
        {
            _panneRueckruf = value;
            OnPropertyChanged();
        }
    }

    public FahrzeugAutotestsModel Autotests
    {
        get => _autotests;
        set
        {
            _autotests = value;
            OnPropertyChanged();
        }
    }

    public KostenLaufzeit KostenLaufzeit
    {
        get => _kostenLaufzeit;
        set
        {
            _kostenLaufzeit = value;
            OnPropertyChanged();
        }
    }

    public BaureiheTest BaureiheEcoTest
    {
        get => _baureiheEcoTest;
        set
        {
            _baureiheEcoTest = value;
            OnPropertyChanged();
        }
    }

    public GebrauchtwagenData Gebrauchtwageninfo
    {
        get => _gebrauchtwageninfo;
        set
        {
            _gebrauchtwageninfo = value;
            OnPropertyChanged();
        }
    }

    public FahrzeugModuleDisplayData SelectedModule
    {
        get => _selectedModule;
        set
        {
            _selectedModule = value;
            // Name must be non-null; the uppercased name still matches DisplayModule, which
            // lower-cases it again before the switch.
            _selectedModule.Name = _selectedModule.Name.ToUpper();
            // DisplayModule has to run first, because the loaders that follow read the new
            // DisplayState flags; the reload uses the already fetched _fahrzeug and makes no
            // IFahrzeugService call.
            DisplayModule();
            LoadBaseData();
            LoadRemainingData();
            OnPropertyChanged();
        }
    }

    public FahrzeugModuleDisplayData TempSelectedModule
    {
        get => _tempSelectedModule;
        set
        {
            _tempSelectedModule = value;
            // Started without awaiting and without a change notification; SelectedModule changes
            // about 100 ms later.
            WaitAndLoadModule();
        }
    }

    public FahrzeugModel Fahrzeug
    {
        get => _fahrzeug;
        set
        {
            _fahrzeug = value;
            OnPropertyChanged();
        }
    }

    public FahrzeugModulesDisplayState DisplayState
    {
        get => _displayState;
        set
        {
            _displayState = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<TechnischeDatenGruppen> TechnischeDatenListe
    {
        get => _technischeDatenListe;
        set
        {
            _technischeDatenListe = value;
            OnPropertyChanged(nameof(TechnischeDatenListe));
        }
    }

    public FahrzeugFazitModel Fazit
    {
        get => _fazit;
        set
        {
            _fazit = value;
            OnPropertyChanged();
        }
    }

    public int ReichweiteElektrisch
    {
        get => _reichweiteElektrisch;
        set
        {
            _reichweiteElektrisch = value;
            OnPropertyChanged();
        }
    }

    public bool VisibleReichweitenrechner
    {
        get => _visibleReichweitenrechner;
        set
        {
            _visibleReichweitenrechner = value;
            OnPropertyChanged();
        }
    }

    public bool IsParked
    {
        get => _isParked;
        set
        {
            _isParked = value;
            // IsNotParked is derived from the same field, so both names are raised.
            OnPropertyChanged(nameof(IsParked));
            OnPropertyChanged(nameof(IsNotParked));
        }
    }

    public bool IsNotParked => !_isParked;

    /// <summary>
    /// Address of the model line's article in the online car catalogue, i.e. the shared vehicle link
    /// without generation and id; relative links in the test texts point into it.
    /// </summary>
    public string BaureiheArticle =>
        $"https://www.autoclub.example/rund-ums-fahrzeug/autokatalog/marken-modelle/{_fahrzeug.Marke?.MarkeSlug}/{_fahrzeug.Details?.Eckdaten?.BaureiheSlug}/";

    public bool VrVisible
    {
        get => _vrVisible;
        set
        {
            _vrVisible = value;
            OnPropertyChanged();
        }
    }

    public double MaximumContentWidth
    {
        get => _maximumContentWidth;
        set
        {
            _maximumContentWidth = value;
            OnPropertyChanged();
        }
    }

    #region Commands

    public ICommand GoToCarDetailsCommand { get; }
    public ICommand LargeViewCommand { get; }
    public ICommand MaengelmeldungCommand { get; }
    public ICommand EcotestPdfTestmethodeCommand { get; }
    public ICommand FazitMehrlesenCommand { get; }
    public ICommand AutotestPdfTestberichtCommand { get; }
    public ICommand TestergebnisCommand { get; }
    public ICommand ZielgruppencheckCommand { get; }
    public ICommand ShowSimilarAutotest { get; }
    public ICommand BackToMainCommand { get; }
    public ICommand ParkCommand { get; }
    public ICommand RemoveCarCommand { get; }
    public ICommand FahrzeugdatenAuswahlPopupCommand { get; }
    public ICommand AutotestWeitereInfosCommand { get; }
    public ICommand BerechnungWeitereInfosCommand { get; }
    public ICommand ShowComparisonCommand { get; }
    public ICommand ShowVrCommand { get; }
    public ICommand OptionsCommand { get; }
    public ICommand ReichweitenrechnerCommand { get; }
    public ICommand ReichweitenrechnerInfoCommand { get; }
    public ICommand GebrauchtwageninfoPdfCommand { get; }

    #endregion

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Two entry routes: a Fahrzeuge object whose Id is fetched from scratch, or a ready
        // FahrzeugModel, as sent by LoadVehicleDetailPageByAutotest. When both keys are present,
        // only the Fahrzeuge route is taken.
        if (query.ContainsKey("Fahrzeuge"))
        {
            // The as cast yields null for any other type, so the null-conditional Id check then
            // skips the load; an id equal to the vehicle already shown is not fetched again.
            var fahrzeuge = query["Fahrzeuge"] as Fahrzeuge;
            if (fahrzeuge?.Id > 0)
                if (fahrzeuge?.Id != _fahrzeug.Id)
                {
                    // Not awaited; both of its stages catch InternetException themselves.
                    TryToFetchData(fahrzeuge.Id);
                }
        }
        else if (query.ContainsKey("FahrzeugModel"))
        {
            // The passed model replaces the current one; FullyLoaded is read before
            // LoadAndShowFahrzeug can swap _fahrzeug for a new instance.
            _fahrzeug = query["FahrzeugModel"] as FahrzeugModel;
            var fullyLoaded = _fahrzeug.FullyLoaded;
            LoadAndShowFahrzeug();
            // A model that still lacks data gets its remaining data inside LoadAndShowFahrzeug; a
            // fully loaded one only has it shown here, on a worker task that is not awaited.
            if (fullyLoaded) Task.Run(LoadAndShowRemainingData);
        }
    }

    /// <summary>
    /// Second loading stage: replaces Fahrzeug with the model that FetchRemainingData returns and
    /// fills the remaining sections. It does nothing at all while OfflineVisible is set.
    /// </summary>
    private async Task LoadAndShowRemainingData()
    {
        if (!OfflineVisible)
        {
            try
            {
                Fahrzeug = await _fahrzeugService.FetchRemainingData(Fahrzeug);
                LoadRemainingData();                
            }
            catch (InternetException)
            {
                /*Internet Exception already handled here, because the method runs within its own task.*/
                ShowOffline(true);
                // Recording the step lets RecoverAfterInternetException call this method again;
                // the spinner is hidden here because nothing else on this path does it.
                _failedMethod = FailedMethod.LoadAndShowRemainingData;
                ShowSpinner(false);
            }
        }
    }

    /// <summary>
    /// Id route: base data first, then the remaining data on a worker task that is awaited, so the
    /// method finishes only after both stages. FetchFahrzeug swallows InternetException, so the
    /// second stage still starts and relies on its own OfflineVisible check.
    /// </summary>
    public async Task TryToFetchData(int id)
    {
        await FetchFahrzeug(id);
        if (Fahrzeug.Id != 0)
        {
            _lastViewedCarsService.AddCar(Fahrzeug);
        }

        await Task.Run(LoadAndShowRemainingData);
    }

    /// <summary>
    /// Shows the spinner, fetches base data for the id and finalizes it. On InternetException the
    /// offline view is shown and the id is stored, so recovery reruns the whole TryToFetchData, not
    /// just this fetch.
    /// </summary>
    public async Task FetchFahrzeug(int id)
    {
        try
        {
            ShowSpinner(true);
            Fahrzeug = await _fahrzeugService.FetchFahrzeugBaseData(id);
            FinalizeBaseDataLoading();
        }
        catch (InternetException)
        {
            ShowOffline(true);
            _failedMethod = FailedMethod.TryToFetchData;
            _idToLoad = id;
            ShowSpinner(false);
        }
    }

    /// <summary>
    /// Route for a passed FahrzeugModel. A model that is not FullyLoaded is completed in this
    /// order: missing base data, last viewed entry, then remaining data on an awaited worker task.
    /// FinalizeBaseDataLoading therefore runs after the remaining sections are filled. A fully
    /// loaded model goes straight to FinalizeBaseDataLoading.
    /// </summary>
    public async Task LoadAndShowFahrzeug()
    {
        try
        {
            ShowSpinner(true);
            if (!_fahrzeug.FullyLoaded)
            {
                // Assigns the field, not the property, so no change notification goes out until
                // FinalizeBaseDataLoading raises one for Fahrzeug.
                _fahrzeug = await _fahrzeugService.FetchMissingBaseData(_fahrzeug);
                if (_fahrzeug.Id != 0)
                {
                    /*Handles if user comes from SimilarCarsPage. There might be a better way of handling this, but this also works.*/
                    _lastViewedCarsService.AddCar(Fahrzeug);
                }

                // Exceptions thrown in the worker task come back through the await, so an
                // InternetException there also reaches the catch below.
                await Task.Run(async () =>
                {
                    Fahrzeug = await _fahrzeugService.FetchRemainingData(Fahrzeug);
                    LoadRemainingData();
                });
            }

            FinalizeBaseDataLoading();
        }
        catch (InternetException)
        {
            ShowSpinner(false);
            ShowOffline(true);
            _failedMethod = FailedMethod.LoadAndShowFahrzeug;
        }
    }

    /// <summary>
    /// Hides the offline view, then reruns the recorded step with the stored id; any value not
    /// listed in the switch does nothing.
    /// </summary>
    public async Task RecoverAfterInternetException()
    {
        ShowOffline(false);

        switch (_failedMethod)
        {
            case FailedMethod.LoadAndShowRemainingData:
                await LoadAndShowRemainingData();
                break;
            case FailedMethod.LoadVehicleDetailPageByAutotest:
                // The stored int is boxed to object here and parsed back from its string form
                // inside the method.
                await LoadVehicleDetailPageByAutotest(_idToLoad);
                break;
            case FailedMethod.TryToFetchData:
                await TryToFetchData(_idToLoad);
                break;
            case FailedMethod.LoadAndShowFahrzeug:
                await LoadAndShowFahrzeug();
                break;
        }
    }


    /// <summary>
    /// Shared end of both base-data routes. The explicit Fahrzeug notification covers the routes
    /// that assign _fahrzeug without the property setter.
    /// </summary>
    private void FinalizeBaseDataLoading()
    {
        ShowSpinner(false);
        LoadBaseData();
        DetermineImageMode();
        OnPropertyChanged(nameof(Fahrzeug));
    }

    /// <summary>
    /// Exactly one image URL selects single mode with that URL; zero, two or more select the
    /// carousel with an empty URL. Assets and ImageUrls are expected to be non-null.
    /// </summary>
    private void DetermineImageMode()
    {
        if (_fahrzeug.Assets.ImageUrls.Count == 1)
        {
            _singleImageMode = true;
            SingleImageUrl = _fahrzeug.Assets.ImageUrls.First().Url;
        }
        else
        {
            _singleImageMode = false;
            SingleImageUrl = string.Empty;
        }

        // Both names are raised by hand because the field was set directly, bypassing both
        // property setters.
        OnPropertyChanged(nameof(SingleImageMode));
        OnPropertyChanged(nameof(MultiImageMode));
    }

    /// <summary>
    /// In landscape the display service's rest width is used, in portrait its rest height; either
    /// value becomes the image width. The height keeps a fixed 0.56 ratio, so a width of 400 gives
    /// a height of 224.
    /// </summary>
    private void CalculateImageDimensions()
    {
        if (DeviceDisplay.Current.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
            _vehicleImgWidth =
                _displayService.CalculateRestWidth(DeviceDisplay.Current.MainDisplayInfo);
        else
            _vehicleImgWidth =
                _displayService.CalculateRestHeight(DeviceDisplay.Current.MainDisplayInfo);

        _vehicleImgHeight = _vehicleImgWidth * 0.56;
        // The backing fields were written directly, so both notifications are raised explicitly.
        OnPropertyChanged(nameof(VehicleImgWidth));
        OnPropertyChanged(nameof(VehicleImgHeight));
    }

    /// <summary>
    /// Passes the current display info and two value pairs to the display service for the legend
    /// and its collection; runs in the constructor and on every display info change.
    /// </summary>
    private void CalculatePannenLegendeDimensions()
    {
        PanneRueckruf.PannenLegendeWidthRequest = _displayService
            .CalculateRestWidthDependingOnOrientation(DeviceDisplay.Current.MainDisplayInfo, 40, 150);
        PanneRueckruf.PannenLegendeCollectionWidthRequest = _displayService
            .CalculateRestWidthDependingOnOrientation(DeviceDisplay.Current.MainDisplayInfo, 200, 270);
    }

    private async Task WaitAndLoadModule()
    {
        /*Workaround. See https://github.com/dotnet/maui/issues/11514*/
        await Task.Delay(100);
        // Copies the pending choice into SelectedModule, whose setter does the reload.
        SelectedModule = TempSelectedModule;
    }

    /// <summary>
    /// Fills what needs only base data: parking state, the autotest section and 360 view
    /// availability. VrVisible is set only when the device's major version is 9 or higher; below
    /// that it keeps its current value.
    /// </summary>
    private void LoadBaseData()
    {
        IsParked = _parkingSpotService.IsCarParked(_fahrzeug.Id);
        LoadAutotestData();
        if (_deviceInfo.Version.Major >= 9)
            VrVisible = !string.IsNullOrEmpty(_fahrzeug.Assets?.ImageUrl360);
        ShowSpinner(false);
    }

    /// <summary>
    /// Runs each section loader. Every loader that calls LoadFazit replaces Fazit, so the last one
    /// that runs for the active module decides the shown conclusion.
    /// </summary>
    private void LoadRemainingData()
    {
        LoadTechnicData();
        LoadGebrauchtwageninfo();
        LoadReichweitenrechner();
        LoadCrashtestData();
        LoadEcotest();
        LoadPannenRueckrufe();
        // First cost entry, or the default value when any link of the chain is null or the list is
        // empty.
        KostenLaufzeit = _fahrzeug?.Kosten?.Kosten?.FirstOrDefault();
        OnPropertyChanged(nameof(KostenLaufzeit));
        OnPropertyChanged(nameof(DisplayState));
        // Set last so ShowFahrzeugdatenAuswahlPopup waits until every section above is filled.
        _fullyLoaded = true;
    }

    private void LoadPannenRueckrufe()
    {
        // Each visibility flag requires its data to be present and non-empty, e.g. Rueckrufe with
        // Anzahl 0 hides recalls. When the module flag is off, the flags keep their earlier
        // values.
        if (DisplayState.PannenMaengelUndRueckrufe)
        {
            PanneRueckruf.RecallsVisible = _fahrzeug.Rueckrufe != null && _fahrzeug.Rueckrufe.Anzahl > 0;
            PanneRueckruf.MaengelVisible = _fahrzeug.Maengel != null && _fahrzeug.Maengel.Count > 0;
            PanneRueckruf.PannenStatistikVisible = _fahrzeug.PannenUndMaengel != null &&
                                                   _fahrzeug.PannenUndMaengel.Statistik.Pannenkennziffern.Count > 0;
        }

        OnPropertyChanged(nameof(PanneRueckruf));
    }

    private void LoadEcotest()
    {
        // Null when Ecotest is null or empty.
        BaureiheEcoTest = _fahrzeug.Ecotest?.FirstOrDefault();

        // Nothing is parsed or concluded unless the Ecotest module is active and an entry exists.
        if (DisplayState.Ecotest)
            if (BaureiheEcoTest != null)
            {
                if (BaureiheEcoTest.TestObjekt?.Datenblatt != null)
                {
                    // The consumption text is split at '/': "5,1 / 4,2 / 6,0" gives 5,1, 4,2 and
                    // 6,0 for the three fields after trimming; with fewer than three parts the
                    // fields stay unchanged.
                    var testObjektSplit = BaureiheEcoTest?.TestObjekt?.Datenblatt.TextCynolinVerbrauch.Split('/');
                    if (testObjektSplit.Length > 2)
                    {
                        BaureiheEcoTest.TestObjekt.Datenblatt.CynolinVerbrauchInnerorts = testObjektSplit[0].Trim();
                        BaureiheEcoTest.TestObjekt.Datenblatt.CynolinVerbrauchAußerorts = testObjektSplit[1].Trim();
                        BaureiheEcoTest.TestObjekt.Datenblatt.CynolinVerbrauchAutobahn = testObjektSplit[2].Trim();
                    }

                    // Only the first space-separated token is kept: "120 g/km" gives 120.
                    var testObjektCo2Split = BaureiheEcoTest?.TestObjekt?.Datenblatt.TextCo2Ausstoss.Split(' ');
                    if (testObjektCo2Split.Length > 0)
                        BaureiheEcoTest.TestObjekt.Datenblatt.HerstellerCo2Ausstoss = testObjektCo2Split[0].Trim();
                }

                // The conclusion is loaded even when the data sheet is missing.
                LoadFazit(BaureiheEcoTest?.AutotestBeurteilung);
            }

        OnPropertyChanged(nameof(BaureiheEcoTest));
    }

    private void LoadTechnicData()
    {
        // Rebuilds the list from the vehicle's groups. Items whose Wert is exactly the empty
        // string are dropped, while a null Wert is kept, and groups left empty are skipped. The
        // filtered list is written back into each group, so the model itself changes.
        if (DisplayState.TechnischeDaten)
        {
            TechnischeDatenListe = new ObservableCollection<TechnischeDatenGruppen>();

            Fahrzeug.TechnischeDatenGruppen?.ForEach(group =>
            {
                var data = new List<TechnischeDaten>();
                group.TechnischeDaten.ForEach(item =>
                {
                    if (item.Wert != "") data.Add(item);
                });
                if (data.Count > 0)
                {
                    group.TechnischeDaten = data;
                    TechnischeDatenListe.Add(group);
                }
            });
        }
    }

    private void LoadGebrauchtwageninfo()
    {
        if (DisplayState.Gebrauchtwageninfo)
        {
            // Takes the used-car data straight from the model and loads its conclusion; the
            // notification below is raised even when the module is off.
            Gebrauchtwageninfo = _fahrzeug.Gebrauchtwageninfo;
            LoadFazit(Gebrauchtwageninfo.Charakterisierung.Fazit);
        }

        OnPropertyChanged(nameof(Gebrauchtwageninfo));
    }


    /// <summary>
    /// Splits the autotest entries: the one whose KfzId matches the vehicle's own becomes the
    /// loaded test and supplies the conclusion, and all others go to SimilarAutotests. If several
    /// entries match, the last one wins.
    /// </summary>
    private void LoadAutotestData()
    {
        // A fresh collection is assigned first, so the Clear inside ClearAutotestData acts on this
        // new, empty list.
        Autotests.SimilarAutotests = new ObservableCollection<AutotestBaureiheTest>();
        ClearAutotestData();

        if (DisplayState.Allgemeinedaten && _fahrzeug.Autotest != null)
        {
            foreach (var entry in _fahrzeug.Autotest)
                if (entry.KfzId == _fahrzeug.Details.Eckdaten.KfzId)
                {
                    Autotests.Autotest = entry;
                    Autotests.LoadedAutotest = entry;
                    LoadFazit(entry.TestObjekt?.Fazit);
                }
                else
                {
                    // IsNotLast is set on each similar entry and cleared again on the final one
                    // below, so with three entries only the third has it false.
                    entry.IsNotLast = true;
                    Autotests.SimilarAutotests.Add(entry);
                }

            if (Autotests.SimilarAutotests.Any()) Autotests.SimilarAutotests[^1].IsNotLast = false;
        }

        OnPropertyChanged(nameof(Autotests));
    }

    private void LoadCrashtestData()
    {
        // Rebuilt on every call, so an inactive module or a missing crash test leaves an empty
        // list.
        Crashtest = new ObservableCollection<FahrzeugCrashtestErgebnisItemModel>();

        if (DisplayState.Crashtest && _fahrzeug.Crashtest != null)
        {
            foreach (var crashtestBereichErgebnis in _fahrzeug.Crashtest.BereichErgebnisse)
            {
                // Areas without a value are skipped. An Erfuellungsgrad of 87 gives the text "87
                // %" and the fraction 0.87.
                if (crashtestBereichErgebnis.Erfuellungsgrad.HasValue)
                {
                    var fahrzeugCrashtestErgebnisItemModel = new FahrzeugCrashtestErgebnisItemModel
                    {
                        Erfuellungsgrad = @$"{crashtestBereichErgebnis.Erfuellungsgrad} %",
                        ErfuellungsgradProzent = (double)crashtestBereichErgebnis.Erfuellungsgrad / 100
                    };
                    // The case labels match the names as delivered, including their &#173;
                    // entities; any other name leaves Bezeichnung unset.
                    switch (crashtestBereichErgebnis.Bezeichnung)
                    {
                        case "Erwachsene Insassen":
                            fahrzeugCrashtestErgebnisItemModel.Bezeichnung = "Insassenschutz";
                            break;
                        case "Kin&#173;der":
                            fahrzeugCrashtestErgebnisItemModel.Bezeichnung = "Kindersicherheit";
                            break;
                        case "Ungeschützte Ver&#173;kehrs&#173;teil&#173;nehmer":
                            fahrzeugCrashtestErgebnisItemModel.Bezeichnung = "Fußgängerschutz";
                            break;
                        case "Sicher&#173;heits&#173;assisten&#173;ten":
                            fahrzeugCrashtestErgebnisItemModel.Bezeichnung = "Aktive Sicherheit";
                            break;
                    }

                    Crashtest.Add(fahrzeugCrashtestErgebnisItemModel);
                }
            }

            // The crash test conclusion is loaded only inside the active module branch.
            LoadFazit(_fahrzeug.Crashtest.Fazit);
        }

        OnPropertyChanged(nameof(Crashtest));
    }

    private void LoadFazit(string fazitText)
    {
        // Always starts from a new model, so a null or empty text clears any earlier conclusion.
        Fazit = new FahrzeugFazitModel();

        if (!string.IsNullOrEmpty(fazitText))
        {
            Fazit.FazitLong = fazitText;
            // Only texts over 500 characters get a shortened FazitShort and the read-more switch;
            // a 480-character text is shown in full.
            if (fazitText.Length > 500)
            {
                Fazit.FazitShort = TruncateFazit(fazitText);
                Fazit.ShowMehrLesen = true;
            }
            else
            {
                Fazit.FazitShort = fazitText;
                Fazit.ShowMehrLesen = false;
            }
        }

        OnPropertyChanged(nameof(Fazit));
    }

    private static string TruncateFazit(string fazitText)
    {
        // Cuts at the first space at or after index 288 and appends "...": a space at index 300
        // gives 300 characters plus the ellipsis. Callers pass only texts over 500 characters, so
        // index 288 is in range; with no such space the full text comes back.
        if (fazitText.IndexOf(' ', 288) > 0) return fazitText[..fazitText.IndexOf(' ', 288)] + "...";

        return fazitText;
    }

    /// <summary>
    /// Searches each group for the electric WLTP range entry and parses the number before the first
    /// space when the value contains "km": "450 km" gives 450, a value without km gives 0. If no
    /// group has the entry, ReichweiteElektrisch keeps its earlier value. The calculator is visible
    /// only for a range above 0.
    /// </summary>
    private void LoadReichweitenrechner()
    {
        if (DisplayState.TechnischeDaten)
        {
            Fahrzeug.TechnischeDatenGruppen?.ForEach(group =>
            {
                if (group.TechnischeDaten.Any(x => x.Name.Equals("Reichweite WLTP (elektrisch)")))
                {
                    var reichweite = group.TechnischeDaten.SingleOrDefault(x =>
                        x.Name.Equals("Reichweite WLTP (elektrisch)")).Wert;
                    ReichweiteElektrisch =
                        reichweite.Contains("km") ? int.Parse(reichweite.Split(' ')[0]) : 0;
                }
            });
            VisibleReichweitenrechner = ReichweiteElektrisch > 0;
        }
    }

    /// <summary>
    /// Switches between the two mutually exclusive autotest views; the default shows the test
    /// results, and ZielgruppencheckCommand passes false.
    /// </summary>
    private void ShowTestergebnisse(bool showTestergebnisse = true)
    {
        Autotests.ZielgruppencheckVisible = !showTestergebnisse;
        Autotests.TestergebnisVisible = showTestergebnisse;
        OnPropertyChanged(nameof(Autotests));
    }

    /// <summary>
    /// Downloads the PDF into the cache directory under the URL's file name and hands it to the
    /// system launcher with a chooser title; a null URL does nothing.
    /// </summary>
    private async Task ShowPdf(string pdfUrl)
    {
        if (pdfUrl != null)
        {
            var uri = new Uri(pdfUrl);
            if (uri != null)
            {
                var filename = Path.GetFileName(pdfUrl);
                var localFileUrl =
                    Path.Combine(FileSystem.CacheDirectory, filename);

                // FileMode.CreateNew below throws if the file exists, so any earlier copy is
                // removed first.
                if (File.Exists(localFileUrl))
                    File.Delete(localFileUrl);
                using var httpClient = new HttpClient();

                // Hole die Datei; ohne Verbindung zeigt die Seite den Offline-Hinweis.
                HttpResponseMessage response;
                try
                {
                    response = await httpClient.GetAsync(uri);
                }
                catch (HttpRequestException)
                {
                    ShowOffline(true);
                    return;
                }

                using (response)
                {
                    // Eine Fehlerantwort wird weder gespeichert noch geöffnet.
                    if (!response.IsSuccessStatusCode) return;

                    // Schreibe die Datei in das Speicherdirectory
                    using (var fs = new FileStream(
                               localFileUrl,
                               FileMode.CreateNew))
                    {
                        await response.Content.CopyToAsync(fs);
                    }
                }

                // Öffne die PDF
                await Launcher.Default.OpenAsync(new OpenFileRequest(
                    "App für PDF-Anzeige auswählen",
                    new ReadOnlyFile(localFileUrl)));
            }
        }
    }

    /// <summary>
    /// Toggles between the short and long text; the notification covers the whole Fazit because the
    /// flag lives on the nested model.
    /// </summary>
    private void ShowGanzesFazit()
    {
        Fazit.DisplayFazitLong = !Fazit.DisplayFazitLong;
        OnPropertyChanged(nameof(Fazit));
    }

    private async Task ShowMaengelmeldung()
    {
        // Opens the configured defect report address through the base class's OpenUrl.
        await OpenUrl(_externalUrls.DefectReport);
    }

    private async Task OpenWeitereInfoPage()
    {
        await NavigateTo("TestInfoPage");
    }

    private async Task OpenBerechnungInfoPage()
    {
        await NavigateTo("BerechnenInfoPage");
    }

    /// <summary>
    /// Resets to the default view state: no loaded test, an empty list and the test results tab
    /// visible.
    /// </summary>
    private void ClearAutotestData()
    {
        Autotests.Autotest = null;
        Autotests.SimilarAutotests.Clear();
        Autotests.LoadedAutotest = null;
        Autotests.ZielgruppencheckVisible = false;
        Autotests.TestergebnisVisible = true;
    }

    /// <summary>
    /// Starts from a new state and turns on one flag chosen by the lower-cased module name; an
    /// unknown name falls back to Allgemeinedaten. "TECHNISCHE DATEN", as uppercased by the
    /// SelectedModule setter, matches "technische daten".
    /// </summary>
    private void DisplayModule()
    {
        // Writes the field directly, so the notification is raised explicitly at the end.
        _displayState = new FahrzeugModulesDisplayState { Allgemeinedaten = false };
        switch (SelectedModule.Name.ToLower())
        {
            case ("ecotest"):
                _displayState.Ecotest = true;
                break;
            case ("crashtest"):
                _displayState.Crashtest = true;
                break;
            case ("allgemeine daten"):
                _displayState.Allgemeinedaten = true;
                break;
            case ("technische daten"):
                _displayState.TechnischeDaten = true;
                break;
            case ("laufende kosten"):
                _displayState.LaufendeKosten = true;
                break;
            case ("rückrufe & mängel"):
                _displayState.PannenMaengelUndRueckrufe = true;
                break;
            case ("gebrauchtwageninfo"):
                _displayState.Gebrauchtwageninfo = true;
                break;
            default:
                _displayState.Allgemeinedaten = true;
                break;
        }

        OnPropertyChanged(nameof(DisplayState));
    }

    private async Task ShowFahrzeugdatenAuswahlPopup()
    {
        // Waits by polling every 25 ms until LoadRemainingData has set the flag; if the remaining
        // data fails to load and the offline view shows instead, the wait ends without a popup.
        if (!_fullyLoaded)
        {
            ShowSpinner(true);
            while (!_fullyLoaded && !OfflineVisible) await Task.Delay(25);
            ShowSpinner(false);
            if (!_fullyLoaded) return;
        }

        // The popup view model receives this view model itself.
        var vm = new FahrzeugdatenAuswahlPopupViewModel(this, _displayService);
        await MopupService.Instance.PushAsync(new FahrzeugdatenAuswahlPopup(vm));
    }

    private async Task ShowOptionsPopup()
    {
        var vm = new OptionsPopupViewModel(this);
        await MopupService.Instance.PushAsync(new OptionsPopup(vm));
    }

    private async Task ShowLargeViewPopup(object url)
    {
        // Stores the tapped image URL before the popup is pushed; the command parameter must be
        // non-null.
        VehicleImgLargeViewUrl = url.ToString();
        var vm = new ImageLargeViewPopupViewModel(this);
        await MopupService.Instance.PushAsync(new ImageLargeViewPopup(vm));
    }

    private async Task ShowComparison(bool show = true)
    {
        // The command calls this with the default true; as the confirmation callback in Park, only
        // a true value navigates.
        if (show) await NavigateTo("ComparisonPage");
    }

    /// <summary>
    /// Does nothing for Id 0. The parking spot service decides the outcome: an already parked car
    /// still counts as parked, while a full parking area or any other result leaves it unparked.
    /// </summary>
    private void Park()
    {
        if (_fahrzeug.Id != 0)
        {
            var result = _parkingSpotService.AddCar(_fahrzeug);
            switch (result)
            {
                case AddCarResponse.CarParked:
                    IsParked = true;
                    break;
                case AddCarResponse.CarAlreadyParked:
                    _alertService.ShowAlert(AlertConstants.TitleHint, AlertConstants.TextErrorAlreadyParked);
                    IsParked = true;
                    break;
                case AddCarResponse.NoParkingSpacesLeft:
                    // The message states the limit of four cars; the limit itself is enforced by
                    // the parking spot service, which returns NoParkingSpacesLeft.
                    _alertService.ShowConfirmation(AlertConstants.TitleMaximum,
                        AlertConstants.TextMaximum,
                        async void (show) => await ShowComparison(show), AlertConstants.ButtonToComparison, AlertConstants.ButtonAccept);
                    IsParked = false;
                    break;
                default:
                    IsParked = false;
                    break;
            }
        }
    }

    private void RemoveCar()
    {
        // Removes by id and shows the vehicle as not parked.
        _parkingSpotService.RemoveCar(_fahrzeug.Id);
        IsParked = false;
    }

    /// <summary>
    /// The command parameter is an id in string-parsable form. Its base data is fetched and sent as
    /// FahrzeugModel to a new detail page, which takes the second route in ApplyQueryAttributes. A
    /// null parameter or a null result only toggles the spinner.
    /// </summary>
    private async Task LoadVehicleDetailPageByAutotest(object obj)
    {
        ShowSpinner(true);
        try
        {
            if (obj != null)
            {
                var id = int.Parse(obj.ToString());
                var resultFahrzeug = await _fahrzeugService.FetchFahrzeugBaseData(id);
                if (resultFahrzeug != null)
                {
                    ShowSpinner(false);
                    await NavigateTo("VehicleDetailPage", new Dictionary<string, object>
                    {
                        { "FahrzeugModel", resultFahrzeug }
                    });
                }
            }
        }
        catch (InternetException)
        {
            ShowOffline(true);
            _failedMethod = FailedMethod.LoadVehicleDetailPageByAutotest;
            // The id is parsed again and stored so RecoverAfterInternetException can retry with
            // it.
            _idToLoad = int.Parse(obj.ToString());
        }

        // Reached after success, no-op and handled failure alike, so the spinner is always hidden
        // on these paths.
        ShowSpinner(false);
    }

    private async Task ShowReichweitenrechner()
    {
        // The calculator popup starts from the range parsed in LoadReichweitenrechner.
        var vm = new ReichweitenrechnerPopupViewModel(ReichweiteElektrisch);
        await MopupService.Instance.PushAsync(new ReichweitenrechnerPopup(vm));
    }

    private async Task ShowReichweitenrechnerInfo()
    {
        await _alertService.ShowAlertAsync("Hinweis zum Rechner",
            "Dieser Rechner ermöglicht es Ihnen, die Reichweite Ihres Elektroautos auf der Grundlage der gefahrenen Geschwindigkeit und der Außentemperatur besser abzuschätzen. Der Rechner geht von der Reichweite aus, die der Hersteller angibt. Auf Basis von Praxiserfahrungen wird die voraussichtliche Reichweite dann berechnet.",
            AlertConstants.ButtonAccept);
    }
    
    private async Task ShowVr()
    {
        // Passes the 360 image URL to the VR page under the shared query key.
        await NavigateTo("VrPage", new Dictionary<string, object>
        {
            { QueryConstants.UrlImage360, _fahrzeug.Assets.ImageUrl360 }
        });
    }
}
