/*
 * Drives the vehicle search through the app as a user would. Each test starts the app on a fresh
 * data folder against the shared backend fixture, goes from the info page to the main page and
 * then to the search page, and opens filter popups through their commands. After each choice it
 * waits until the search button shows the expected count. The helpers share the started app in
 * _app and the MopupService popup stack, which Dispose empties after each test. Every wait goes
 * through PhoneApp.Until, because ICommand.Execute returns nothing to await. The hit counts
 * asserted here come from the data the backend fixture serves.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ContentViews.VehicleSearch;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Radio.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage.Popups;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.ViewModels.MainPage;
using Microsoft.Extensions.Options;
using Mopups.Services;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>Search by vehicle data and by HSN/TSN, and the result page, as a user taps through them.</summary>
[Collection(nameof(SpeicherCollection))]
public class SearchJobsTests(BackendFixture backend) : IClassFixture<BackendFixture>, IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own folder under the temp path.
    /// The folder is not deleted, because the app may still store into it after the test ends.
    /// </summary>
    private readonly string _phone = Path.Combine(Path.GetTempPath(), "autodb-tests", Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Null until Suche starts the app; Ergebnis and Eingabe read the current page through it.
    /// </summary>
    private PhoneApp _app;

    /// <summary>
    /// Pops every popup a test left open. Popup and Sortiere look at the top or the count of this
    /// shared stack, so the next test must start with it empty.
    /// </summary>
    public void Dispose()
    {
        while (MopupService.Instance.PopupStack.Count > 0) MopupService.Instance.PopAsync();
    }

    /// <summary>Main page, then its command to the search page, once the count is shown.</summary>
    private async Task<VehicleSearchPageViewModel> Suche(int treffer, Action<MainPageViewModel> tippe = null, int maxResults = 1000)
    {
        // Start installs the platform over the new folder, so stored data such as parked cars
        // starts empty.
        _app = PhoneApp.Start(_phone, backend.Url);
        // Set on the built container after start. Passing maxResults 5 makes the 10 unfiltered
        // hits too many to show.
        _app.MauiApp.Services.GetRequiredService<IOptions<SearchSettings>>().Value.MaxResults = maxResults;
        // The app opens on the info page; only its command leads on to the main page.
        _app.ViewModel<InfoPageViewModel>().BackToMainCommand.Execute(null);
        // Waits for the suggested brands as well as the spinner, because one test taps
        // SuggestedMarken[0].
        await PhoneApp.Until(() => _app.Page.BindingContext is MainPageViewModel { SuggestedMarken: not null, SpinnerVisible: false });
        (tippe ?? (main => main.VehicleSearchCommand.Execute(null)))(_app.ViewModel<MainPageViewModel>());
        await PhoneApp.Until(() => _app.Page.BindingContext is VehicleSearchPageViewModel { SpinnerVisible: false });
        var suche = _app.ViewModel<VehicleSearchPageViewModel>();
        // Suche returns only once the starting count is on the button, so every later Treffer
        // measures the effect of one filter.
        await Treffer(suche, treffer);
        return suche;
    }

    /// <summary>
    /// The count is read from the button text. The button is enabled exactly when the count is
    /// above zero, so Treffer(suche, 0) also checks that the button is disabled.
    /// </summary>
    private static Task Treffer(VehicleSearchPageViewModel suche, int anzahl) =>
        PhoneApp.Until(() => suche.SucheButtonText == $"{anzahl} TREFFER ZEIGEN" && suche.SucheButtonEnabled == anzahl > 0);

    private static async Task<T> Popup<T>(ICommand oeffnen)
    {
        oeffnen.Execute(null);
        // Waits for the topmost popup, not just any popup, so that a popup still closing
        // underneath is not taken.
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.LastOrDefault()?.BindingContext is T);
        return (T)MopupService.Instance.PopupStack[^1].BindingContext;
    }

    /// <summary>Taps the chips with these titles in the open chips popup.</summary>
    private static void Tippe(ChipsPopupViewModel popup, params string[] titel)
    {
        // Finds the chip views in the top popup's visual tree. Single throws when no chip, or more
        // than one, has the title. A title listed twice is tapped twice.
        var chips = MopupService.Instance.PopupStack[^1].GetVisualTreeDescendants().OfType<ChipView>();
        foreach (var t in titel) popup.ChipSelectedCommand.Execute(chips.Single(c => c.Title == t));
    }

    /// <summary>
    /// Tippe only waits until the result page has appeared and its spinner has stopped. The grouped
    /// list is then waited for separately until it holds varianten groups.
    /// </summary>
    private async Task<VehicleSearchResultPageViewModel> Ergebnis(VehicleSearchPageViewModel suche, int varianten)
    {
        var ergebnis = await _app.Tippe<VehicleSearchResultPageViewModel>(suche.SucheCommand);
        await PhoneApp.Until(() => ergebnis.ListViewDataByBaureihe.Count == varianten && !ergebnis.SpinnerVisible);
        return ergebnis;
    }

    /// <summary>
    /// Starts from the first suggested brand (4 hits). Series 11 gives 3 hits, generation 111 gives
    /// 2, and minimum power 100 gives 1.
    /// </summary>
    [Fact]
    public async Task Fahrzeugdaten_MarkeBaureiheGenerationUndSpanneZaehlen_TrefferZurueckMarkeWechseln()
    {
        var suche = await Suche(4, main => main.VehicleSearchWithMarkeCommand.Execute(main.SuggestedMarken[0]));
        (await Popup<BaureihenPopupViewModel>(suche.BaureihenPopupCommand)).InheritCommand.Execute(11);
        await Treffer(suche, 3);
        (await Popup<BaureiheGenerationenPopupViewModel>(suche.BaureiheGenerationenPopupCommand)).InheritCommand.Execute(111);
        await Treffer(suche, 2);
        var leistung = await Popup<SliderPopupViewModel>(suche.LeistungPopupCommand);
        leistung.SelectedMin = 100;
        leistung.InheritCommand.Execute(null);
        await Treffer(suche, 1);

        var ergebnis = await Ergebnis(suche, 1);
        var gruppe = ergebnis.ListViewDataByBaureihe[0];
        Assert.Equal(("Alvaro Lumen 5-Türer", "1 Fahrzeug"), (gruppe.Bezeichnung, gruppe.AnzahlFahrzeuge));
        Assert.Equal("Alvaro Lumen 1.5 T Style", gruppe.Fahrzeuge.Single().Fahrzeug.FahrzeugName);

        // Going back yields the same search view model instance, and its filters still give 1 hit.
        Assert.Same(suche, await _app.Tippe<VehicleSearchPageViewModel>(ergebnis.BackToSearchCommand));
        await Treffer(suche, 1);
        var marken = await Popup<MarkenPopupViewModel>(suche.MarkenPopupCommand);
        marken.SearchText = "BREN";
        // Single requires the text "BREN" to leave exactly one brand in the list.
        marken.InheritCommand.Execute(marken.ListMarken.Single().Id);
        await Treffer(suche, 3);
        // Switching the brand clears the chosen series and generation, so both names read null and
        // the count returns to that brand's 3.
        Assert.Equal((null, null), (suche.SelectedBaureihe.Bezeichnung, suche.SelectedBaureiheGeneration.Bezeichnung));
    }

    [Fact]
    public async Task Fahrzeugdaten_ChipsSchiebetuerenSchadstoffklasse_ZuruecksetzenUndZuVieleTreffer()
    {
        var suche = await Suche(10, maxResults: 5);
        var aufbau = await Popup<ChipsPopupViewModel>(suche.AufbauPopupCommand);
        // "KOMBI", "VAN" and "SUV" are tapped, then "SUV" again; after applying, the count is 3.
        Tippe(aufbau, "KOMBI", "VAN", "SUV", "SUV");
        aufbau.InheritCommand.Execute(null);
        await Treffer(suche, 3);

        var tueren = await Popup<ChipsPopupViewModel>(suche.TuerenPopupCommand);
        // Turning on the doors popup's AdditionalSwitch narrows those 3 hits to 1.
        tueren.AdditionalSwitch = true;
        tueren.InheritCommand.Execute(null);
        await Treffer(suche, 1);

        // Resetting the vehicle-data filters also drops the body and door choices, giving 10 hits
        // again.
        suche.FilterResetFahrzeugdatenCommand.Execute(null);
        await Treffer(suche, 10);

        // Applied with nothing chosen, the popup leaves the filter unset.
        var klasse = await Popup<RadioPopupViewModel>(suche.SchadstoffklassePopupCommand);
        klasse.InheritCommand.Execute(null);
        await Treffer(suche, 10);
        Assert.Null(suche.Schadstoffklasse);
        klasse = await Popup<RadioPopupViewModel>(suche.SchadstoffklassePopupCommand);
        // Choosing "Euro 6b" gives 1 hit.
        klasse.RadioButtonClicked.Execute("Euro 6b");
        klasse.InheritCommand.Execute(null);
        await Treffer(suche, 1);
        klasse = await Popup<RadioPopupViewModel>(suche.SchadstoffklassePopupCommand);
        // "Alle Schadstoffklassen" counts as no choice: all 10 hits return and the property is
        // null again.
        klasse.RadioButtonClicked.Execute("Alle Schadstoffklassen");
        klasse.InheritCommand.Execute(null);
        await Treffer(suche, 10);
        Assert.Null(suche.Schadstoffklasse);

        // The request count is taken first, so only requests made after this tap are searched.
        var alerts = PlatformStandIn.Requests.Count;
        suche.SucheCommand.Execute(null);
        // With 10 hits above MaxResults 5, the search records a request whose Detail starts with
        // "Zu viele Ergebnisse", and the app stays on the search page.
        await PhoneApp.Until(() => PlatformStandIn.Requests.Skip(alerts).Any(r => r.Detail.StartsWith("Zu viele Ergebnisse")));
        Assert.Same(suche, _app.Page.BindingContext);
    }

    [Fact]
    public async Task Anhaengelast_SpannenAusDenFahrzeugen_VolleSpanneSchraenktNichtEin()
    {
        var suche = await Suche(10);
        var ungebremst = await Popup<SliderPopupViewModel>(suche.AnhaengelastUngebremstPopupCommand);
        // The slider's bounds come from the vehicles (500 to 750), and the selection starts at
        // that full span.
        Assert.Equal<(int?, int?, int?, int?)>((500, 750, 500, 750), (ungebremst.Min, ungebremst.Max, ungebremst.SelectedMin, ungebremst.SelectedMax));
        ungebremst.SelectedMax = 600;
        ungebremst.InheritCommand.Execute(null);
        await Treffer(suche, 3);

        ungebremst = await Popup<SliderPopupViewModel>(suche.AnhaengelastUngebremstPopupCommand);
        // Reopening the popup shows the last applied maximum, 600.
        Assert.Equal(600, ungebremst.SelectedMax);
        ungebremst.SelectedMax = 750;
        ungebremst.InheritCommand.Execute(null);
        await Treffer(suche, 10);
        // Setting the maximum back to the upper bound removes the restriction: 10 hits and no
        // highlight.
        Assert.False(suche.HighlightFilterAnhaengelastUngebremst);

        // The left handle dragged a fifth along a 250 px track counts up from the lower bound,
        // and the popup opened again puts it back there.
        var (regler, links) = await Regler(suche.AnhaengelastUngebremstPopupCommand);
        ((IPanGestureController)links.GestureRecognizers.Single()).SendPan(links, 50, 0, 1);
        // 500 + 50 / 250 × (750 − 500) = 550.
        Assert.Equal(550, ((SliderPopupViewModel)regler.BindingContext).SelectedMin);
        ((SliderPopupViewModel)regler.BindingContext).InheritCommand.Execute(null);
        // A lower bound of 550 leaves 8 of the 10 vehicles.
        await Treffer(suche, 8);
        (regler, links) = await Regler(suche.AnhaengelastUngebremstPopupCommand);
        // Reopened, the slider is laid out again, and InitializeRangeSlider places the handle from
        // the selection: (550 − 500) / 250 × 250 = 50 px.
        regler.InitializeRangeSlider();
        Assert.Equal(50, links.TranslationX);
    }

    /// <summary>Opens the slider popup and lays its track out 250 px long.</summary>
    private static async Task<(RangeSliderView, View)> Regler(ICommand oeffnen)
    {
        await Popup<SliderPopupViewModel>(oeffnen);
        var regler = MopupService.Instance.PopupStack[^1].FindByName<RangeSliderView>("RangeSlider");
        // Placing the right handle at x 250 sets the track length that the pan and position
        // arithmetic above use.
        regler.FindByName<VisualElement>("RightEllipse").Layout(new Rect(250, 0, 20, 20));
        return (regler, regler.FindByName<View>("LeftEllipse"));
    }

    [Fact]
    public async Task HsnTsn_PflichtfelderUndLaenge_GueltigesPaarZaehltUndOeffnetTreffer()
    {
        // The HSN/TSN tab shows 0 hits, and an empty form is not yet marked invalid.
        var suche = await Suche(10);
        suche.SucheHsnTsnCommand.Execute(null);
        await Treffer(suche, 0);
        Assert.False(suche.Validation.FormIsInvalid);

        // Five characters are too long for the HSN, while the TSN is still empty.
        Eingabe(0).Text = "71011";
        Assert.Equal((true, false, true), (suche.Validation.HsnIsTooLong, suche.Validation.HsnIsEmpty, suche.Validation.TsnIsEmpty));
        // The reset clears the entry text and the validation flags with it.
        suche.FilterResetHsnTsnCommand.Execute(null);
        Assert.Equal("", Eingabe(0).Text);
        Assert.True(suche.Validation.HsnIsEmpty && !suche.Validation.HsnIsTooLong);
        Eingabe(0).Text = "7101";
        // Four letters are too long for the TSN, while "7101" is a valid HSN.
        Eingabe(1).Text = "AKAB";
        Assert.True(suche.Validation.TsnIsTooLong && !suche.Validation.HsnIsInvalid);
        Eingabe(1).Text = "aka";
        // The lowercase TSN "aka" is accepted and finds one vehicle, 1003.
        await Treffer(suche, 1);

        var ergebnis = await Ergebnis(suche, 1);
        Assert.Equal(1003, ergebnis.ListViewDataByBaureihe[0].Fahrzeuge.Single().Fahrzeug.Id);
    }

    /// <summary>The HSN (0) or TSN (1) entry of the KFZ-SCHEIN tab.</summary>
    private Entry Eingabe(int feld) =>
        _app.Page.GetVisualTreeDescendants().OfType<SearchHsnTsnView>().Single().GetVisualTreeDescendants().OfType<Entry>().ElementAt(feld);

    /// <summary>
    /// The result page opens grouped by series, with 8 groups; the first group holds two vehicles.
    /// </summary>
    [Fact]
    public async Task Treffer_GruppiertOderNachPreis_ParkenUndFahrzeugOeffnen()
    {
        var ergebnis = await Ergebnis(await Suche(10), 8);
        Assert.Equal(("Sortieren nach", true), (ergebnis.SortOptionText, ergebnis.ListByBaureiheVisible));
        Assert.Equal(("Alvaro Lumen 5-Türer", "2 Fahrzeuge"), (ergebnis.ListViewDataByBaureihe[0].Bezeichnung, ergebnis.ListViewDataByBaureihe[0].AnzahlFahrzeuge));

        await Sortiere(ergebnis, "ListPriceDescending");
        Assert.Equal(("Listenpreis absteigend", true, false), (ergebnis.SortOptionText, ergebnis.ListByVehicleVisible, ergebnis.ListByBaureiheVisible));
        // The price list runs from 1008 down to 1003, and only the last row has no separator.
        Assert.Equal((1008, 1003), (ergebnis.ListViewData[0].Fahrzeug.Id, ergebnis.ListViewData[^1].Fahrzeug.Id));
        Assert.False(ergebnis.ListViewData[^1].ShowSeparator);

        await Sortiere(ergebnis, "GroupedByBaureiheNameDescending");
        Assert.True(ergebnis.ListByBaureiheVisible && !ergebnis.ListByVehicleVisible);
        Assert.Equal("Dalmont Rondo Coupé", ergebnis.ListViewDataByBaureihe[0].Bezeichnung);

        // ListViewData keeps the price order from before, so its first row is still vehicle 1008,
        // which the detail page must show.
        var zeile = ergebnis.ListViewData[0];
        zeile.ParkCarCommand.Execute(null);
        // Parking is awaited until the row reports it and the spinner stops. Removal is checked at
        // once.
        await PhoneApp.Until(() => zeile.IsParked && !ergebnis.SpinnerVisible);
        zeile.RemoveCarCommand.Execute(null);
        Assert.True(zeile.IsNotParked);

        var detail = await _app.Tippe<VehicleDetailPageViewModel>(zeile.GoToCarDetailsCommand);
        await PhoneApp.Until(() => detail.Fahrzeug?.Id == 1008);
    }

    private static async Task Sortiere(VehicleSearchResultPageViewModel ergebnis, string option)
    {
        var sortieren = await Popup<SortPopupViewModel>(ergebnis.ShowSortCommand);
        sortieren.RadioButtonClicked.Execute(option);
        sortieren.InheritCommand.Execute(null);
        // An empty popup stack shows that the sort popup has closed after applying the option.
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 0);
    }

    [Fact]
    public async Task Parken_HoechstensVier_DerFuenfteFuehrtZumVergleich()
    {
        var ergebnis = await Ergebnis(await Suche(10), 8);
        var zeilen = ergebnis.ListViewDataByBaureihe.SelectMany(g => g.Fahrzeuge).ToList();
        // Parks four vehicles, waiting for each one before the next.
        foreach (var zeile in zeilen.Take(4))
        {
            zeile.ParkCarCommand.Execute(null);
            await PhoneApp.Until(() => zeile.IsParked && !ergebnis.SpinnerVisible);
        }

        var alerts = PlatformStandIn.Requests.Count;
        // A fifth park raises an alert, "MAXIMUM ERREICHT", and opens the comparison page; the
        // fifth vehicle stays unparked.
        await _app.Tippe<ComparisonPageViewModel>(zeilen[4].ParkCarCommand);
        Assert.Equal("MAXIMUM ERREICHT", PlatformStandIn.Requests.Skip(alerts).Single(r => r.Kind == "Alert").Target);
        Assert.False(zeilen[4].IsParked);
    }
}
