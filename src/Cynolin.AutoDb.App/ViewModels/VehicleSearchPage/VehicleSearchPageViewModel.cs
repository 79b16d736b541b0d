/*
 * Backs a vehicle search page with two modes: search by vehicle data (free text, brand, series,
 * generation and many criteria filters) and search by HSN/TSN. Most property setters write into
 * the active search model and then call ValidateFormAndUpdateSucheButton, which validates the
 * HSN/TSN form when needed, asks the search service for a hit count and shows that count on the
 * search button. Criteria popups are built from a filter catalogue that InitializeView fetches
 * once, while the brand, series and generation lists are fetched each time their popup opens.
 * ShowResultPage passes both models and the search type to the result page, unless the last count
 * exceeds the configured maximum.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynolin.AutoDb.App.Pages.VehicleSearch.Popups;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Radio;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;
using Cynolin.AutoDb.Models.App.VehicleSearch;
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Models.Apil.BaseData.BaureiheGenerationen;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Ui;
using Cynolin.AutoDb.Services.VehicleSearch;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Mopups.Services;
using Cynolin.AutoDb.Constants;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;

/// <summary>
/// Implementing IQueryAttributable lets MAUI Shell hand navigation query parameters to
/// ApplyQueryAttributes when the page is navigated to.
/// </summary>
public class VehicleSearchPageViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Bare button label. Once a count is known it is prefixed with the number, so 42 hits show as
    /// "42 TREFFER ZEIGEN".
    /// </summary>
    private const string _SUCHEBUTTONTEXT = "TREFFER ZEIGEN";

    private readonly IVehicleSearchService _searchService;
    private readonly IMarkeService _markeService;
    private readonly IBaureiheService _baureiheService;
    private readonly IBaureiheGenerationService _baureiheGenerationenService;
    private readonly IAlertService _alertService;
    private readonly IDisplayService _displayService;
    private readonly SearchSettings _searchSettings;

    /// <summary>
    /// Decides which model FetchAnzahlFahrzeuge counts, which form section is visible and whether
    /// ValidateForm runs. It is changed by SwitchSearchType and InitWithMarke.
    /// </summary>
    private SearchType _searchType;
    /// <summary>
    /// Replaced by FilterResetFahrzeugdaten and InitWithMarke. For that reason every bound property
    /// reads through this field on each access instead of keeping its own copy.
    /// </summary>
    private VehicleSearchFahrzeugdatenModel _searchModelFahrzeugdaten;
    /// <summary>
    /// Filter catalogue for the criteria popups. It stays null until InitializeView loads it, and
    /// FilterLoaded blocks the popups while it is null.
    /// </summary>
    private SuchfilterData _suchfilter;
    private VehicleSearchHsnTsnModel _searchModelHsnTsn;
    private VehicleSearchValidation _validation;

    /// <summary>
    /// Set while a count request is pending. ValidateFormAndUpdateSucheButton skips its fetch while
    /// this is true, so a burst of setter calls, such as a reset cascade, starts only one request.
    /// </summary>
    private bool _fetchAnzahlFahrzeugeInProgress;
    private bool _sucheButtonEnabled;
    /// <summary>
    /// Count returned by the last fetch, or 0 after an InternetException. ShowResultPage checks it
    /// against SearchSettings.MaxResults.
    /// </summary>
    private int _resultCount;

    private double _maximumContentWidth;

    /// <summary>
    /// Wires every command to its handler and subscribes to connectivity changes, so the page
    /// reloads once internet access returns.
    /// </summary>
    public VehicleSearchPageViewModel(IVehicleSearchService searchService,
        IMarkeService markeService,
        IBaureiheService baureiheService,
        IBaureiheGenerationService baureiheGenerationenService,
        IAlertService alertService,
        IDisplayService displayService,
        IOptions<SearchSettings> searchSettings)
    {
        _searchService = searchService;
        _markeService = markeService;
        _baureiheService = baureiheService;
        _baureiheGenerationenService = baureiheGenerationenService;
        _alertService = alertService;
        _displayService = displayService;
        // Settings are read once from the options at construction time.
        _searchSettings = searchSettings.Value;

        // Both search models and the validation state start empty. The filter catalogue is not
        // fetched here; InitializeView loads it.
        _searchModelFahrzeugdaten = new VehicleSearchFahrzeugdatenModel();
        _searchModelHsnTsn = new VehicleSearchHsnTsnModel();
        _validation = new VehicleSearchValidation();

        BackToMainCommand =
            new Command(async () => await BackToMain());

        SucheFahrzeugdatenCommand =
            new Command(async () => await SwitchSearchType(SearchType.Fahrzeugdaten));

        SucheHsnTsnCommand =
            new Command(async () => await SwitchSearchType(SearchType.HsnTsn));

        SucheCommand =
            new Command(async () => await ShowResultPage());

        // Revalidates and refreshes the count whenever an entry's text changes.
        TextEntryChangedCommand =
            new Command(async () => await ValidateFormAndUpdateSucheButton());

        // Both reset commands run synchronously. Any count refresh they trigger runs through the
        // property setters they call.
        FilterResetFahrzeugdatenCommand =
            new Command(() => FilterResetFahrzeugdaten());

        FilterResetHsnTsnCommand =
            new Command(() => FilterResetHsnTsn());

        MarkenPopupCommand =
            new Command(async () => await ShowMarkenPopup());

        BaureihenPopupCommand =
            new Command(async () => await ShowBaureihenPopup());

        BaureiheGenerationenPopupCommand =
            new Command(async () => await ShowBaureiheGenerationenPopup());

        // Each criterion popup command goes through ShowPopup, passing the PopupType that selects
        // the matching popup and its filter data.
        PreisPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Preis));

        KostenProMonatPopupCommand =
            new Command(async () => await ShowPopup(PopupType.KostenProMonat));

        AufbauPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Aufbau));

        FahrzeugklassePopupCommand =
            new Command(async () => await ShowPopup(PopupType.Fahrzeugklasse));

        VerbrauchPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Verbrauch));

        ReichweitePopupCommand =
            new Command(async () => await ShowPopup(PopupType.Reichweite));

        GetriebeartPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Getriebeart));

        AntriebsartPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Antriebsart));

        MotorartPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Motorart));

        LeistungPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Leistung));

        SchadstoffklassePopupCommand =
            new Command(async () => await ShowPopup(PopupType.Schadstoffklasse));

        AbgasreinigungPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Abgasreinigung));

        Co2PopupCommand =
            new Command(async () => await ShowPopup(PopupType.Co2));

        TuerenPopupCommand =
            new Command(async () => await ShowPopup(PopupType.Tueren));

        SitzePopupCommand =
            new Command(async () => await ShowPopup(PopupType.Sitze));

        AnhaengelastGebremstPopupCommand =
            new Command(async () => await ShowPopup(PopupType.AnhaengelastGebremst));

        AnhaengelastUngebremstPopupCommand =
            new Command(async () => await ShowPopup(PopupType.AnhaengelastUngebremst));

        MaximumContentWidth = 9999;

        // The handler below calls InitializeView when internet access comes back.
        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
    }

    /// <summary>
    /// Runs only when network access is Internet. InitializeView is called without await because
    /// the event handler is synchronous. It fetches the filter catalogue only if still missing and
    /// then refreshes the count.
    /// </summary>
    private void Connectivity_ConnectivityChanged(object sender,
        ConnectivityChangedEventArgs e)
    {
        if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
        {
            InitializeView();
        }
    }

    /// <summary>
    /// A query that carries a Marke but no VehicleSearchFahrzeugdatenModel starts a fresh
    /// vehicle-data search for that brand. Any other query leaves the current state as it is.
    /// ShowResultPage sends the VehicleSearchFahrzeugdatenModel key, which is what this check keys
    /// on.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("Marke") && !query.ContainsKey("VehicleSearchFahrzeugdatenModel"))
        {
            // The as cast yields null when the value is not a Marke. InitWithMarke then stores no
            // brand, and SelectedMarke shows its placeholder.
            InitWithMarke(query["Marke"] as Marke);
        }
    }

    /// <summary>
    /// All commands are assigned once in the constructor; the private setters are not used anywhere
    /// else in this class.
    /// </summary>
    public ICommand BackToMainCommand { get; private set; }
    public ICommand SucheFahrzeugdatenCommand { get; private set; }
    public ICommand SucheHsnTsnCommand { get; private set; }
    public ICommand SucheCommand { get; private set; }
    public ICommand FilterResetFahrzeugdatenCommand { get; private set; }
    public ICommand FilterResetHsnTsnCommand { get; private set; }
    public ICommand TextEntryChangedCommand { get; private set; }
    public ICommand MarkenPopupCommand { get; private set; }
    public ICommand BaureihenPopupCommand { get; private set; }
    public ICommand BaureiheGenerationenPopupCommand { get; private set; }
    public ICommand PreisPopupCommand { get; private set; }
    public ICommand KostenProMonatPopupCommand { get; private set; }
    public ICommand AufbauPopupCommand { get; private set; }
    public ICommand FahrzeugklassePopupCommand { get; private set; }
    public ICommand VerbrauchPopupCommand { get; private set; }
    public ICommand ReichweitePopupCommand { get; private set; }
    public ICommand GetriebeartPopupCommand { get; private set; }
    public ICommand AntriebsartPopupCommand { get; private set; }
    public ICommand MotorartPopupCommand { get; private set; }
    public ICommand LeistungPopupCommand { get; private set; }
    public ICommand SchadstoffklassePopupCommand { get; private set; }
    public ICommand AbgasreinigungPopupCommand { get; private set; }
    public ICommand Co2PopupCommand { get; private set; }
    public ICommand TuerenPopupCommand { get; private set; }
    public ICommand SitzePopupCommand { get; private set; }
    public ICommand AnhaengelastGebremstPopupCommand { get; private set; }
    public ICommand AnhaengelastUngebremstPopupCommand { get; private set; }

    /// <summary>
    /// Starts as the bare label with no count until the first fetch completes.
    /// </summary>
    private string _sucheButtonText = _SUCHEBUTTONTEXT;

    public string SucheButtonText
    {
        get => _sucheButtonText;
        set
        {
            _sucheButtonText = value;
            OnPropertyChanged();
        }
    }

    public bool SucheButtonEnabled
    {
        get => _sucheButtonEnabled;

        set
        {
            _sucheButtonEnabled = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Both visibility flags are computed from _searchType. Whatever changes the type must raise
    /// their change notifications itself, as SwitchSearchType and InitWithMarke do.
    /// </summary>
    public bool SucheFahrzeugdatenVisible => _searchType == SearchType.Fahrzeugdaten;

    public bool SucheHsnTsnVisible => _searchType == SearchType.HsnTsn;

    /// <summary>
    /// Replacing the HSN/TSN model notifies the binding but does not revalidate or refresh the
    /// count.
    /// </summary>
    public VehicleSearchHsnTsnModel SearchModelHsnTsn
    {
        get => _searchModelHsnTsn;
        set
        {
            _searchModelHsnTsn = value;
            OnPropertyChanged();
        }
    }

    public VehicleSearchValidation Validation
    {
        get => _validation;
        set
        {
            _validation = value;
            OnPropertyChanged();
        }
    }

    public List<string> ListTueren { get; set; }

    #region VehicleSearchFahrzeugdatenModel

    /// <summary>
    /// Writes straight into the current model. Unlike most criteria it does not trigger a count
    /// refresh.
    /// </summary>
    public string Freitext
    {
        get => _searchModelFahrzeugdaten.Freitext;
        set
        {
            _searchModelFahrzeugdaten.Freitext = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// With no brand chosen, the getter returns a fresh placeholder labelled "Alle Marken" on every
    /// read; it is never stored. The setter stores null for null or for the service's "all brands"
    /// value. It then clears the series level below, which cascades through the series setter to
    /// the generation, and refreshes the count.
    /// </summary>
    public Marke SelectedMarke
    {
        get =>
            _searchModelFahrzeugdaten.Marke == null ? new Marke() { Bezeichnung = "Alle Marken" } :
            _searchModelFahrzeugdaten.Marke;

        set
        {
            if (value == null || _markeService.IsAllMarken(value))
            {
                _searchModelFahrzeugdaten.Marke = null;
            }
            else
            {
                _searchModelFahrzeugdaten.Marke = value;
            }

            OnPropertyChanged();
            ResetMarkeBaureiheGeneration(ResetLevel.Baureihe);
            ValidateFormAndUpdateSucheButton();
        }
    }

    /// <summary>
    /// Like SelectedMarke, this setter stores null for null or the service's "all series" value.
    /// The getter returns an empty Baureihe rather than null. Setting it clears the generation
    /// through ResetMarkeBaureiheGeneration, and that setter in turn runs its own reset and
    /// validation.
    /// </summary>
    public Baureihe SelectedBaureihe
    {
        get =>
            _searchModelFahrzeugdaten.Baureihe == null ? new Baureihe() :
            _searchModelFahrzeugdaten.Baureihe;

        set
        {
            if (value == null || _baureiheService.IsAllBaureihen(value))
            {
                _searchModelFahrzeugdaten.Baureihe = null;
            }
            else
            {
                _searchModelFahrzeugdaten.Baureihe = value;
            }

            OnPropertyChanged();
            ResetMarkeBaureiheGeneration(ResetLevel.BaureiheGeneration);
            ValidateFormAndUpdateSucheButton();
        }
    }

    /// <summary>
    /// Stores null for null or the service's "all generations" value, then passes
    /// ResetLevel.Variante on to ResetMarkeBaureiheGeneration and refreshes the count.
    /// </summary>
    public BaureiheGeneration SelectedBaureiheGeneration
    {
        get =>
            _searchModelFahrzeugdaten.BaureiheGeneration == null ? new BaureiheGeneration() :
            _searchModelFahrzeugdaten.BaureiheGeneration;

        set
        {
            if (value == null || _baureiheGenerationenService.IsAllBaureiheGenerationen(value))
            {
                _searchModelFahrzeugdaten.BaureiheGeneration = null;
            }
            else
            {
                _searchModelFahrzeugdaten.BaureiheGeneration = value;
            }

            OnPropertyChanged();
            ResetMarkeBaureiheGeneration(ResetLevel.Variante);
            ValidateFormAndUpdateSucheButton();
        }
    }

    /// <summary>
    /// Maps directly onto the model's NurNeuwagen flag. A property setter cannot await, so
    /// NeuwagenToggle runs without being awaited. AlleModelle is always its negation.
    /// </summary>
    public bool AktuelleModelle
    {
        get => _searchModelFahrzeugdaten.NurNeuwagen;
        set => NeuwagenToggle(value);
    }

    public bool AlleModelle => !_searchModelFahrzeugdaten.NurNeuwagen;

    public double MaximumContentWidth
    {
        get => _maximumContentWidth;

        set
        {
            _maximumContentWidth = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region VehicleSearchFahrzeugdatenModelKriterien

    /// <summary>
    /// Range criteria such as this one hold Min and Max bounds. The setter notifies only the
    /// highlight property, then refreshes the count.
    /// </summary>
    public VehicleSearchModelKriterienValues Preis
    {
        get => _searchModelFahrzeugdaten.Kriterien.Fahrzeugpreis;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Fahrzeugpreis = value;
            OnPropertyChanged(nameof(HighlightFilterPreis));
            ValidateFormAndUpdateSucheButton();
        }
    }

    /// <summary>
    /// A bound equal to int.MinValue counts as unset. The filter is highlighted as soon as either
    /// bound holds any other value; Min 5000 with Max int.MinValue is highlighted.
    /// </summary>
    public bool HighlightFilterPreis =>
        _searchModelFahrzeugdaten.Kriterien.Fahrzeugpreis.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.Fahrzeugpreis.Max != int.MinValue;

    public VehicleSearchModelKriterienValues KostenProMonat
    {
        get => _searchModelFahrzeugdaten.Kriterien.KostenProMonat;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.KostenProMonat = value;
            OnPropertyChanged(nameof(HighlightFilterKostenProMonat));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool HighlightFilterKostenProMonat =>
        _searchModelFahrzeugdaten.Kriterien.KostenProMonat.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.KostenProMonat.Max != int.MinValue;

    /// <summary>
    /// List criteria such as this one store the chosen values. The setter notifies both the
    /// highlight flag and the badge count, then refreshes the count.
    /// </summary>
    public List<string> Aufbau
    {
        get => _searchModelFahrzeugdaten.Kriterien.Aufbau;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Aufbau = value;
            OnPropertyChanged(nameof(HighlightFilterAufbau));
            OnPropertyChanged(nameof(HighlightAnzFilterAufbau));
            ValidateFormAndUpdateSucheButton();
        }
    }

    /// <summary>
    /// The lifted comparison gives false for a null list, so the nullable result is never null in
    /// practice. HighlightAnzFilterAufbau, however, is null for a null list and 2 for two chosen
    /// values.
    /// </summary>
    public bool? HighlightFilterAufbau => _searchModelFahrzeugdaten.Kriterien.Aufbau?.Count > 0;

    public int? HighlightAnzFilterAufbau => _searchModelFahrzeugdaten.Kriterien.Aufbau?.Count;

    public List<string> Fahrzeugklasse
    {
        get => _searchModelFahrzeugdaten.Kriterien.Fahrzeugklassen;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Fahrzeugklassen = value;
            OnPropertyChanged(nameof(HighlightFilterFahrzeugklasse));
            OnPropertyChanged(nameof(HighlightAnzFilterFahrzeugklasse));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool? HighlightFilterFahrzeugklasse => _searchModelFahrzeugdaten.Kriterien.Fahrzeugklassen?.Count > 0;

    public int? HighlightAnzFilterFahrzeugklasse => _searchModelFahrzeugdaten.Kriterien.Fahrzeugklassen?.Count;

    public VehicleSearchModelKriterienValues Verbrauch
    {
        get => _searchModelFahrzeugdaten.Kriterien.Verbrauch;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Verbrauch = value;
            OnPropertyChanged(nameof(HighlightFilterVerbrauch));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool HighlightFilterVerbrauch =>
        _searchModelFahrzeugdaten.Kriterien.Verbrauch.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.Verbrauch.Max != int.MinValue;

    public VehicleSearchModelKriterienValues Reichweite
    {
        get => _searchModelFahrzeugdaten.Kriterien.ReichweiteElektrisch;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.ReichweiteElektrisch = value;
            OnPropertyChanged(nameof(HighlightFilterReichweite));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool HighlightFilterReichweite =>
        _searchModelFahrzeugdaten.Kriterien.ReichweiteElektrisch.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.ReichweiteElektrisch.Max != int.MinValue;

    public List<string> Getriebeart
    {
        get => _searchModelFahrzeugdaten.Kriterien.Getriebearten;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Getriebearten = value;
            OnPropertyChanged(nameof(HighlightFilterGetriebeart));
            OnPropertyChanged(nameof(HighlightAnzFilterGetriebeart));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool? HighlightFilterGetriebeart => _searchModelFahrzeugdaten.Kriterien.Getriebearten?.Count > 0;

    public int? HighlightAnzFilterGetriebeart => _searchModelFahrzeugdaten.Kriterien.Getriebearten?.Count;

    public List<string> Antriebsart
    {
        get => _searchModelFahrzeugdaten.Kriterien.Antriebsart;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Antriebsart = value;
            OnPropertyChanged(nameof(HighlightFilterAntriebsart));
            OnPropertyChanged(nameof(HighlightAnzFilterAntriebsart));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool? HighlightFilterAntriebsart => _searchModelFahrzeugdaten.Kriterien.Antriebsart?.Count > 0;

    public int? HighlightAnzFilterAntriebsart => _searchModelFahrzeugdaten.Kriterien.Antriebsart?.Count;

    public List<string> Motorart
    {
        get => _searchModelFahrzeugdaten.Kriterien.Motorarten;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Motorarten = value;
            OnPropertyChanged(nameof(HighlightFilterMotorart));
            OnPropertyChanged(nameof(HighlightAnzFilterMotorart));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool? HighlightFilterMotorart => _searchModelFahrzeugdaten.Kriterien.Motorarten?.Count > 0;

    public int? HighlightAnzFilterMotorart => _searchModelFahrzeugdaten.Kriterien.Motorarten?.Count;

    public VehicleSearchModelKriterienValues Leistung
    {
        get => _searchModelFahrzeugdaten.Kriterien.LeistungKw;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.LeistungKw = value;
            OnPropertyChanged(nameof(HighlightFilterLeistung));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool HighlightFilterLeistung =>
        _searchModelFahrzeugdaten.Kriterien.LeistungKw.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.LeistungKw.Max != int.MinValue;

    public VehicleSearchModelKriterienValues Co2Austoss
    {
        get => _searchModelFahrzeugdaten.Kriterien.Co2Austoss;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Co2Austoss = value;
            OnPropertyChanged(nameof(HighlightFilterCo2));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool HighlightFilterCo2 =>
        _searchModelFahrzeugdaten.Kriterien.Co2Austoss.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.Co2Austoss.Max != int.MinValue;

    public List<string> Schadstoffklasse
    {
        get => _searchModelFahrzeugdaten.Kriterien.Schadstoffklassen;

        set
        {
            // A list whose first entry is empty (nothing chosen in the popup) or the service's "all
            // emission classes" value clears the filter, just as null does, instead of sending that
            // value as a criterion.
            if (value == null || (value.Count > 0 && (value.First() == null || value.First().Equals(_searchService.AllSchadstoffklassen))))
            {
                _searchModelFahrzeugdaten.Kriterien.Schadstoffklassen = null;
            }
            else
            {
                _searchModelFahrzeugdaten.Kriterien.Schadstoffklassen = value;
            }

            // Because a cleared selection is stored as null, the highlight becomes false and the
            // badge count null.
            OnPropertyChanged(nameof(HighlightFilterSchadstoffklasse));
            OnPropertyChanged(nameof(HighlightAnzFilterSchadstoffklasse));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool? HighlightFilterSchadstoffklasse => _searchModelFahrzeugdaten.Kriterien.Schadstoffklassen?.Count > 0;

    public int? HighlightAnzFilterSchadstoffklasse => _searchModelFahrzeugdaten.Kriterien.Schadstoffklassen?.Count;

    public List<string> Abgasreinigung
    {
        get => _searchModelFahrzeugdaten.Kriterien.Abgasreinigungen;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Abgasreinigungen = value;
            OnPropertyChanged(nameof(HighlightFilterAbgasreinigung));
            OnPropertyChanged(nameof(HighlightAnzFilterAbgasreinigung));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool? HighlightFilterAbgasreinigung => _searchModelFahrzeugdaten.Kriterien.Abgasreinigungen?.Count > 0;

    public int? HighlightAnzFilterAbgasreinigung => _searchModelFahrzeugdaten.Kriterien.Abgasreinigungen?.Count;

    public VehicleSearchModelKriterienValues AnhaengelastGebremst
    {
        get => _searchModelFahrzeugdaten.Kriterien.AnhaengerlastGebremst;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.AnhaengerlastGebremst = value;
            OnPropertyChanged(nameof(HighlightFilterAnhaengelastGebremst));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool HighlightFilterAnhaengelastGebremst =>
        _searchModelFahrzeugdaten.Kriterien.AnhaengerlastGebremst.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.AnhaengerlastGebremst.Max != int.MinValue;

    public VehicleSearchModelKriterienValues AnhaengelastUngebremst
    {
        get => _searchModelFahrzeugdaten.Kriterien.AnhaengerlastUngebremst;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.AnhaengerlastUngebremst = value;
            OnPropertyChanged(nameof(HighlightFilterAnhaengelastUngebremst));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool HighlightFilterAnhaengelastUngebremst =>
        _searchModelFahrzeugdaten.Kriterien.AnhaengerlastUngebremst.Min != int.MinValue ||
            _searchModelFahrzeugdaten.Kriterien.AnhaengerlastUngebremst.Max != int.MinValue;

    /// <summary>
    /// Unlike the other criteria, setting the door list does not refresh the hit count.
    /// Schiebetueren's setter does.
    /// </summary>
    public List<string> Tueren
    {
        get => _searchModelFahrzeugdaten.Kriterien.Tueren;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Tueren = value;
            OnPropertyChanged(nameof(HighlightFilterTueren));
            OnPropertyChanged(nameof(HighlightAnzFilterTueren));
        }
    }

    public bool? Schiebetueren
    {
        get => _searchModelFahrzeugdaten.Kriterien.Schiebetueren;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Schiebetueren = value;
            OnPropertyChanged(nameof(HighlightFilterTueren));
            OnPropertyChanged(nameof(HighlightAnzFilterTueren));
            ValidateFormAndUpdateSucheButton();
        }
    }

    /// <summary>
    /// The door filter is highlighted when any door count is chosen or sliding doors are required.
    /// A null Schiebetueren counts as false.
    /// </summary>
    public bool? HighlightFilterTueren =>
        _searchModelFahrzeugdaten.Kriterien.Tueren?.Count > 0 || Schiebetueren.GetValueOrDefault();

    /// <summary>
    /// Sliding doors add one to the badge. Doors {"3","5"} with Schiebetueren true give 3, no door
    /// list with true gives 1, and false gives the list count or null.
    /// </summary>
    public int? HighlightAnzFilterTueren => Schiebetueren.GetValueOrDefault() ? (Tueren?.Count ?? 0) + 1 : Tueren?.Count;

    public List<string> Sitze
    {
        get => _searchModelFahrzeugdaten.Kriterien.Sitze;

        set
        {
            _searchModelFahrzeugdaten.Kriterien.Sitze = value;
            OnPropertyChanged(nameof(HighlightFilterSitze));
            OnPropertyChanged(nameof(HighlightAnzFilterSitze));
            ValidateFormAndUpdateSucheButton();
        }
    }

    public bool? HighlightFilterSitze => _searchModelFahrzeugdaten.Kriterien.Sitze?.Count > 0;

    /// <summary>
    /// Reads through the Sitze property, which yields the same list as the model's field.
    /// </summary>
    public int? HighlightAnzFilterSitze => Sitze?.Count;

    #endregion

    /// <summary>
    /// Shows the spinner, hides the offline notice and fetches the filter catalogue only if it is
    /// not loaded yet. Repeat calls, such as after a connectivity change, therefore reuse the
    /// catalogue. A null result is treated like a network failure: the offline notice is shown and
    /// the method returns before any count refresh.
    /// </summary>
    public async Task InitializeView()
    {
        ShowSpinner(true);
        ShowOffline(false);

        if (_suchfilter == null)
        {
            try
            {
                _suchfilter = await _searchService.FetchSuchfilter();

                if (_suchfilter == null)
                {
                    throw new InternetException();
                }
            }
            catch (InternetException)
            {
                ShowOffline(true);
                ShowSpinner(false);
                return;
            }
        }

        // Re-applying the current NurNeuwagen value raises the toggle notifications and triggers
        // the first hit-count fetch.
        await NeuwagenToggle(_searchModelFahrzeugdaten.NurNeuwagen);

        ShowSpinner(false);
    }

    /// <summary>
    /// Counts hits for whichever model matches the current search type. On InternetException it
    /// shows the offline notice and returns 0, which leaves the search button disabled. The
    /// in-progress flag is cleared on success and on InternetException.
    /// </summary>
    private async Task<int> FetchAnzahlFahrzeuge()
    {
        try
        {
            _fetchAnzahlFahrzeugeInProgress = true;

            int anzahl = _searchType == SearchType.Fahrzeugdaten
                ? await _searchService.FetchAnzahlFahrzeuge(_searchModelFahrzeugdaten)
                : await _searchService.FetchAnzahlFahrzeuge(_searchModelHsnTsn);

            // A successful request hides any offline notice left over from an earlier failure.
            ShowOffline(false);
            _fetchAnzahlFahrzeugeInProgress = false;

            return anzahl;
        }
        catch (InternetException)
        {
            ShowOffline(true);
            _fetchAnzahlFahrzeugeInProgress = false;

            return 0;
        }
    }

    /// <summary>
    /// The visible spinner doubles as a busy guard, so a second tap while any load is running does
    /// nothing. The brand list is fetched with the current NurNeuwagen flag, and the popup view
    /// model receives this view model.
    /// </summary>
    private async Task ShowMarkenPopup()
    {
        if (SpinnerVisible)
        {
            return;
        }

        ShowSpinner(true);

        try
        {
            var listMarken = await _markeService.FetchMarken(_searchModelFahrzeugdaten.NurNeuwagen);

            var markenPopupViewModel = new MarkenPopupViewModel(this, listMarken, _displayService);
            await MopupService.Instance.PushAsync(new MarkenPopup(markenPopupViewModel));
        }
        catch (InternetException)
        {
            ShowOffline(true);
        }

        // Reached after the popup is pushed or after a network failure, so the spinner is hidden
        // in both cases.
        ShowSpinner(false);
    }

    /// <summary>
    /// A series can only be listed for a chosen brand. Without one, a hint is shown and nothing is
    /// fetched; this check comes before the spinner guard, so the hint appears even while a load
    /// runs.
    /// </summary>
    private async Task ShowBaureihenPopup()
    {
        if (_searchModelFahrzeugdaten.Marke == null)
        {
            _alertService.ShowAlert(AlertConstants.TitleHint, AlertConstants.TextHintSelectMarke, "OK");
            return;
        }

        if (SpinnerVisible)
        {
            return;
        }

        ShowSpinner(true);

        try
        {
            var listBaureihen = await _baureiheService.FetchBaureihen(_searchModelFahrzeugdaten.Marke,
                _searchModelFahrzeugdaten.NurNeuwagen);

            var baureihenPopupViewModel = new BaureihenPopupViewModel(this, listBaureihen, _displayService);
            await MopupService.Instance.PushAsync(new BaureihenPopup(baureihenPopupViewModel));
        }
        catch (InternetException)
        {
            ShowOffline(true);
        }

        ShowSpinner(false);
    }

    /// <summary>
    /// Generations need both a brand and a series; otherwise the hint alert is shown and the method
    /// returns before the spinner guard.
    /// </summary>
    private async Task ShowBaureiheGenerationenPopup()
    {
        if (_searchModelFahrzeugdaten.Marke == null || _searchModelFahrzeugdaten.Baureihe == null)
        {
            _alertService.ShowAlert(AlertConstants.TitleHint, AlertConstants.TextHintSelectMarkeBaureihe, "OK");
            return;
        }

        if (SpinnerVisible)
        {
            return;
        }

        ShowSpinner(true);
        try
        {
            var listBaureiheGenerationen = await _baureiheGenerationenService.FetchBaureiheGeneration(
                _searchModelFahrzeugdaten.Marke,
                _searchModelFahrzeugdaten.Baureihe,
                _searchModelFahrzeugdaten.NurNeuwagen);

            var baureiheGenerationenPopupViewModel =
                new BaureiheGenerationenPopupViewModel(this,
                    listBaureiheGenerationen,
                    _displayService);

            await MopupService.Instance.PushAsync(new BaureiheGenerationenPopup(baureiheGenerationenPopupViewModel));
        }
        catch (InternetException)
        {
            ShowOffline(true);
        }

        ShowSpinner(false);
    }

    /// <summary>
    /// FilterLoaded is checked first and shows its own alert when the catalogue is missing. Range
    /// criteria open a SliderPopup, multi-value criteria a ChipsPopup, and emission class a
    /// RadioPopup. Each popup view model gets its slice of the filter catalogue and this view
    /// model. An unmatched type opens nothing but still shows and hides the spinner.
    /// </summary>
    private async Task ShowPopup(PopupType type)
    {
        if (!FilterLoaded() || SpinnerVisible)
        {
            return;
        }

        ShowSpinner(true);

        switch (type)
        {
            case PopupType.Preis:
                var ppvm = new PreisSliderPopupViewModel(_suchfilter.Fahrzeugpreis, this);
                await MopupService.Instance.PushAsync(new SliderPopup(ppvm));
                break;
            case PopupType.KostenProMonat:
                var kvm = new KostenProMonatSliderPopupViewModel(_suchfilter.KostenProMonat, this);
                await MopupService.Instance.PushAsync(new SliderPopup(kvm));
                break;
            case PopupType.Aufbau:
                var avm = new AufbauChipsPopupViewModel(_suchfilter.AufbauWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(avm));
                break;
            case PopupType.Fahrzeugklasse:
                var fvm = new FahrzeugklasseChipsPopupViewModel(_suchfilter.FahrzeugklasseWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(fvm));
                break;
            case PopupType.Verbrauch:
                var vvm = new VerbrauchSliderPopupViewModel(_suchfilter.Verbrauch, this);
                await MopupService.Instance.PushAsync(new SliderPopup(vvm));
                break;
            case PopupType.Reichweite:
                var rvm = new ReichweiteSliderPopupViewModel(_suchfilter.ReichweiteElektrisch, this);
                await MopupService.Instance.PushAsync(new SliderPopup(rvm));
                break;
            case PopupType.Getriebeart:
                var gvm = new GetriebeartChipsPopupViewModel(_suchfilter.GetriebeartenWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(gvm));
                break;
            case PopupType.Antriebsart:
                var atvm = new AntriebsartChipsPopupViewModel(_suchfilter.AntriebsartWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(atvm));
                break;
            case PopupType.Motorart:
                var mvm = new MotorartChipsPopupViewModel(_suchfilter.MotorartenWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(mvm));
                break;
            case PopupType.Leistung:
                var lvm = new LeistungSliderPopupViewModel(_suchfilter.LeistungKw, this);
                await MopupService.Instance.PushAsync(new SliderPopup(lvm));
                break;
            case PopupType.Schadstoffklasse:
                // Only the emission class popup also receives the display service.
                var ssvm = new SchadstoffklasseRadioPopupViewModel(_suchfilter.SchadstoffklassenWerte,
                    this,
                    _displayService);

                await MopupService.Instance.PushAsync(new RadioPopup(ssvm));
                break;
            case PopupType.Abgasreinigung:
                var avm2 = new AbgasreinigungChipsPopupViewModel(_suchfilter.AbgasreinigungenWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(avm2));
                break;
            case PopupType.Co2:
                var cvm = new Co2SliderPopupViewModel(_suchfilter.Co2Ausstoss, this);
                await MopupService.Instance.PushAsync(new SliderPopup(cvm));
                break;
            case PopupType.Tueren:
                var tvm = new TuerenChipsPopupViewModel(_suchfilter.TuerenWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(tvm));
                break;
            case PopupType.Sitze:
                var svm = new SitzeChipsPopupViewModel(_suchfilter.SitzeWerte, this);
                await MopupService.Instance.PushAsync(new ChipsPopup(svm));
                break;
            case PopupType.AnhaengelastGebremst:
                var apvm = new AnhaengelastGebremstSliderPopupViewModel(_suchfilter.AnhaengerlastGebremst, this);
                await MopupService.Instance.PushAsync(new SliderPopup(apvm));
                break;
            case PopupType.AnhaengelastUngebremst:
                var avm3 = new AnhaengelastUngebremstSliderPopupViewModel(_suchfilter.AnhaengerlastUngebremst, this);
                await MopupService.Instance.PushAsync(new SliderPopup(avm3));
                break;
            default:
                break;
        }

        ShowSpinner(false);
    }

    /// <summary>
    /// Changes the mode, refreshes both visibility flags and recounts for the newly active model,
    /// so the button label always reflects the visible form.
    /// </summary>
    private async Task SwitchSearchType(SearchType searchType)
    {
        _searchType = searchType;
        OnPropertyChanged(nameof(SucheFahrzeugdatenVisible));
        OnPropertyChanged(nameof(SucheHsnTsnVisible));

        await ValidateFormAndUpdateSucheButton();
    }

    /// <summary>
    /// Stores the flag, notifies both toggle properties and refreshes the count. Selected brand,
    /// series and generation are kept as they are.
    /// </summary>
    private async Task NeuwagenToggle(bool neuwagen)
    {
        _searchModelFahrzeugdaten.NurNeuwagen = neuwagen;
        OnPropertyChanged(nameof(AktuelleModelle));
        OnPropertyChanged(nameof(AlleModelle));

        await ValidateFormAndUpdateSucheButton();
    }

    /// <summary>
    /// A count above SearchSettings.MaxResults blocks navigation with an info alert; a count equal
    /// to the maximum passes. With MaxResults 500, 501 hits are blocked and 500 are shown.
    /// </summary>
    private async Task ShowResultPage()
    {
        if (_resultCount > _searchSettings.MaxResults)
        {
            _alertService.ShowAlert(
                string.Empty,
                AlertConstants.TextInfoTooManyResults,
                "OK");

            return;
        }

        // Only the model of the active search type gets IsDirty set.
        if (_searchType == SearchType.Fahrzeugdaten)
        {
            _searchModelFahrzeugdaten.IsDirty = true;
        }

        if (_searchType == SearchType.HsnTsn)
        {
            _searchModelHsnTsn.IsDirty = true;
        }

        // Both models are passed together with the search type. The
        // VehicleSearchFahrzeugdatenModel key matches the check in ApplyQueryAttributes.
        await NavigateTo("VehicleSearchResultPage", new Dictionary<string, object>()
        {
            {"SearchType", _searchType },
            {"VehicleSearchFahrzeugdatenModel", _searchModelFahrzeugdaten},
            {"VehicleSearchHsnTsnModel", _searchModelHsnTsn }
        });
    }

    /// <summary>
    /// Vehicle-data mode always recounts. HSN/TSN mode recounts only when the form is valid and
    /// past its first load. While the fetch runs, the button shows the bare label and is disabled.
    /// Afterwards it shows "N TREFFER ZEIGEN" and is enabled only for N above 0, so 0 hits leave it
    /// disabled.
    /// </summary>
    public async Task ValidateFormAndUpdateSucheButton()
    {
        ValidateForm();

        if (_searchType == SearchType.Fahrzeugdaten ||
            (_searchType == SearchType.HsnTsn && !_validation.FormIsInvalid && !_validation.FormFirstLoad))
        {
            // Skips the whole update while another fetch is pending. That fetch's result is what
            // ends up on the button.
            if (!_fetchAnzahlFahrzeugeInProgress)
            {
                SucheButtonText = _SUCHEBUTTONTEXT;
                SucheButtonEnabled = false;
                _resultCount = await FetchAnzahlFahrzeuge();
                SucheButtonText = $"{_resultCount} {_SUCHEBUTTONTEXT}";

                if (_resultCount > 0)
                {
                    SucheButtonEnabled = true;
                }
            }
        }

        // The first HSN/TSN pass only shows "0" without validation errors. Clearing the flag
        // afterwards makes the next call, for example on text entry, validate for real.
        if (_searchType == SearchType.HsnTsn && _validation.FormFirstLoad)
        {
            _validation.FormFirstLoad = false;
        }
    }

    /// <summary>
    /// Applies only to HSN/TSN mode. HSN must be non-empty with at most 4 characters, and TSN
    /// non-empty with at most 3; "12345" as HSN sets HsnIsTooLong. Flags are reset first so earlier
    /// errors disappear. On the first load no errors are set and the button just shows 0.
    /// </summary>
    private void ValidateForm()
    {
        if (_searchType == SearchType.Fahrzeugdaten)
        {
            return;
        }

        if (_validation.FormFirstLoad)
        {
            SucheButtonText = $"0 {_SUCHEBUTTONTEXT}";
            SucheButtonEnabled = false;
            return;
        }

        _validation.ResetValidation();

        if (string.IsNullOrEmpty(_searchModelHsnTsn.Hsn))
        {
            _validation.HsnIsEmpty = true;
        }

        if (_searchModelHsnTsn.Hsn != null && _searchModelHsnTsn.Hsn.Length > 4)
        {
            _validation.HsnIsTooLong = true;
        }

        if (string.IsNullOrEmpty(_searchModelHsnTsn.Tsn))
        {
            _validation.TsnIsEmpty = true;
        }

        if (_searchModelHsnTsn.Tsn != null && _searchModelHsnTsn.Tsn.Length > 3)
        {
            _validation.TsnIsTooLong = true;
        }

        // Validation is updated in place, so the change has to be announced explicitly for bound
        // error messages to refresh.
        OnPropertyChanged(nameof(Validation));

        // FormIsInvalid is computed by VehicleSearchValidation from the flags set above. When it
        // is true, the button shows 0 and stays disabled, and no count is fetched.
        if (_validation.FormIsInvalid)
        {
            SucheButtonText = $"0 {_SUCHEBUTTONTEXT}";
            SucheButtonEnabled = false;
        }
    }

    /// <summary>
    /// Shows a hint alert and returns false while the filter catalogue has not been loaded.
    /// </summary>
    private bool FilterLoaded()
    {
        if (_suchfilter == null)
        {
            _alertService.ShowAlert(AlertConstants.TitleHint, AlertConstants.TextHintFiltersNotLoaded, "OK");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Replaces the whole model, which also resets NurNeuwagen to its default. It then clears
    /// brand, series and generation through their setters, and every criterion through
    /// ResetFilters, so all highlights and the count refresh.
    /// </summary>
    private void FilterResetFahrzeugdaten()
    {
        _searchModelFahrzeugdaten = new VehicleSearchFahrzeugdatenModel();
        OnPropertyChanged(nameof(Freitext));
        ResetMarkeBaureiheGeneration(ResetLevel.Marke);
        ResetFilters();
    }

    /// <summary>
    /// Only replaces the HSN/TSN model. Validation flags and button text stay unchanged until the
    /// next validation runs.
    /// </summary>
    private void FilterResetHsnTsn()
    {
        SearchModelHsnTsn = new VehicleSearchHsnTsnModel();
    }

    /// <summary>
    /// Nulls each selection whose level is at or after the given level in ResetLevel order. Each
    /// assignment runs that selection's setter, which resets the next level down and refreshes the
    /// count again.
    /// </summary>
    private void ResetMarkeBaureiheGeneration(ResetLevel level)
    {
        if (level <= ResetLevel.Marke)
        {
            SelectedMarke = null;
        }

        if (level <= ResetLevel.Baureihe)
        {
            SelectedBaureihe = null;
        }

        if (level <= ResetLevel.BaureiheGeneration)
        {
            SelectedBaureiheGeneration = null;
        }

        // The model may have been replaced, so the toggles are told to re-read NurNeuwagen.
        OnPropertyChanged(nameof(AktuelleModelle));
        OnPropertyChanged(nameof(AlleModelle));
    }

    /// <summary>
    /// List criteria become null and range criteria get fresh value objects. Each assignment goes
    /// through its setter so the highlights update. The in-progress flag keeps the repeated
    /// validations from starting parallel fetches.
    /// </summary>
    private void ResetFilters()
    {
        Fahrzeugklasse = null;
        Aufbau = null;
        Tueren = null;
        Getriebeart = null;
        Motorart = null;
        Schadstoffklasse = null;
        Abgasreinigung = null;
        Antriebsart = null;
        AnhaengelastGebremst = new VehicleSearchModelKriterienValues();
        AnhaengelastUngebremst = new VehicleSearchModelKriterienValues();
        Co2Austoss = new VehicleSearchModelKriterienValues();
        Preis = new VehicleSearchModelKriterienValues();
        KostenProMonat = new VehicleSearchModelKriterienValues();
        Leistung = new VehicleSearchModelKriterienValues();
        Reichweite = new VehicleSearchModelKriterienValues();
        Verbrauch = new VehicleSearchModelKriterienValues();
        Schiebetueren = null;
        Sitze = null;
    }

    /// <summary>
    /// Sets the search type directly instead of calling SwitchSearchType and stores the brand
    /// without the SelectedMarke setter, so the "all brands" check is not applied. The series and
    /// generation resets and ResetFilters then refresh the count. The visibility notifications come
    /// last because _searchType was changed without them.
    /// </summary>
    private void InitWithMarke(Marke marke)
    {
        _searchType = SearchType.Fahrzeugdaten;

        _searchModelFahrzeugdaten = new VehicleSearchFahrzeugdatenModel()
        {
            Marke = marke
        };
        OnPropertyChanged(nameof(SelectedMarke));
        ResetMarkeBaureiheGeneration(ResetLevel.Baureihe);
        ResetFilters();

        OnPropertyChanged(nameof(SucheFahrzeugdatenVisible));
        OnPropertyChanged(nameof(SucheHsnTsnVisible));
    }
}
