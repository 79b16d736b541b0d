/*
 * Tests the main page and the comparison page as a user taps through them, with parked and
 * recently viewed cars kept in the test's own storage directory. StartMitGeparkten first runs the
 * app once past the walkthrough and parks cars through the parking service. It then starts a
 * second app on the same storage and waits for the main page to finish loading. Karte builds one
 * car card from the comparison list's item template. Belegt reads the occupancy label. Vergleich
 * taps into the comparison and waits for its data. PhoneWindow.AlertAnswer is static, so Dispose
 * sets it back to true after a test changes it.
 */
using System.Reflection;
using System.Windows.Input;
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ContentViews.Comparison;
using Cynolin.AutoDb.App.ContentViews.Teaser;
using Cynolin.AutoDb.App.Pages.ComparisonPage;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Models.App.Comparison;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.ViewModels.MainPage;
using Microsoft.Maui.Networking;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>Main page and comparison: viewed and parked cars, as a user taps through them.</summary>
[Collection(nameof(SpeicherCollection))]
public class MainJobsTests(BackendFixture backend) : IClassFixture<BackendFixture>, IDisposable
{
    /// <summary>
    /// A fresh GUID directory per test instance, so parked and viewed cars from one test never show
    /// up in another.
    /// </summary>
    private readonly string _phone = Path.Combine(Path.GetTempPath(), "autodb-tests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // The deletion test answers "no" at one point, and this static value would otherwise carry
        // over into later tests.
        PhoneWindow.AlertAnswer = true;
    }

    /// <summary>First start past the walkthrough, cars parked by id (as a result row does), restart on the main page.</summary>
    private async Task<PhoneApp> StartMitGeparkten(params int[] ids)
    {
        // The first start shows the walkthrough. It is used only to get past it and to reach the
        // app's parking service.
        var erster = PhoneApp.Start(_phone, backend.Url);
        erster.ViewModel<InfoPageViewModel>().BackToMainCommand.Execute(null);
        var parkplatz = erster.MauiApp.Services.GetRequiredService<IParkingSpotService>();
        await parkplatz.ParkedCars();
        // Cars are parked by id in the order given, like a result row would do, without loading
        // their full data.
        foreach (var id in ids) await parkplatz.AddCar(id);

        // Same storage directory, so this start skips the walkthrough and finds the parked cars
        // already stored.
        var app = PhoneApp.Start(_phone, backend.Url);
        // Waits for the suggested brands and the spinner both, so tests start from a fully loaded
        // main page.
        await PhoneApp.Until(() => app.Page.BindingContext is MainPageViewModel { SuggestedMarken: not null, SpinnerVisible: false });
        return app;
    }

    /// <summary>The card the comparison's car list builds from its template for this car.</summary>
    private static View Karte(PhoneApp app, object auto)
    {
        // Single throws unless the page holds exactly one CollectionView.
        var liste = app.Page.GetVisualTreeDescendants().OfType<CollectionView>().Single();
        // CreateContent gives a new, unattached view. BindingContext and Parent are both set so
        // the card sits under the list with its car, like an item the list made itself.
        var karte = (View)liste.ItemTemplate.CreateContent();
        (karte.BindingContext, karte.Parent) = (auto, liste);
        return karte;
    }

    private static string Belegt(PhoneApp app) =>
        app.Page.GetVisualTreeDescendants().OfType<Label>().Single(l => l.Text?.EndsWith("von 4 belegt") == true).Text;

    private static async Task<ComparisonPageViewModel> Vergleich(PhoneApp app, ICommand zeige)
    {
        var vergleich = await app.Tippe<ComparisonPageViewModel>(zeige);
        // The comparison counts as ready only once the spinner is gone, the empty placeholder is
        // hidden and the data groups are filled.
        await PhoneApp.Until(() => vergleich is { SpinnerVisible: false, PlaceholderParkedCarsVisible: false, TechnicalDataGroups: not null });
        return vergleich;
    }

    [Fact]
    public async Task Hauptseite_ZuletztAngeseheneUndGeparkte_VergleichUndTeaser()
    {
        var app = await StartMitGeparkten();
        // With nothing parked or viewed, the parking placeholder shows and the viewed list is
        // hidden.
        Assert.True(app.ViewModel<MainPageViewModel>() is { PlaceholderParkedCarsVisible: true, LastViewedCarsVisible: false });

        // Four cars seen on the detail page (opened by id, as from the results), the first one parked there.
        VehicleDetailPageViewModel detail = null;
        foreach (var id in new[] { 1001, 1002, 1003, 1004 })
        {
            await app.Shell.GoToAsync("VehicleDetailPage", new Dictionary<string, object> { { "Fahrzeuge", new Fahrzeuge { Id = id } } });
            detail = app.ViewModel<VehicleDetailPageViewModel>();
            await PhoneApp.Until(() => detail.Fahrzeug?.Id == id && detail.Fahrzeug.FullyLoaded && !detail.SpinnerVisible);
            // Only 1001 is parked, so the counter below shows one occupied slot.
            if (id == 1001) detail.ParkCommand.Execute(null);
        }
        var main = await app.Tippe<MainPageViewModel>(detail.BackToMainCommand);
        await PhoneApp.Until(() => main.LastViewedCars.Count == 3);
        // Three cars show, newest first, and 1001 is not among them.
        Assert.Equal([1004, 1003, 1002], main.LastViewedCars.Select(c => c.Fahrzeug.Id));
        Assert.Equal(1001, Assert.Single(main.ParkedCars).Fahrzeug.Id);
        Assert.True(main.LastViewedCarsVisible && main.ComparisonButtonVisible && !main.PlaceholderParkedCarsVisible);
        Assert.Equal("1 von 4 belegt", Belegt(app));

        // Index 1 of [1004, 1003, 1002] is 1003, the car expected to open.
        detail = await app.Tippe<VehicleDetailPageViewModel>(main.LastViewedCars[1].ShowCarCommand, main.LastViewedCars[1].Fahrzeug);
        Assert.Equal(1003, detail.Fahrzeug.Id);
        main = await app.Tippe<MainPageViewModel>(detail.BackToMainCommand);
        detail = await app.Tippe<VehicleDetailPageViewModel>(main.ParkedCars[0].ShowParkedCommand, main.ParkedCars[0].Fahrzeug);
        // A car opened from the parking list still reports itself as parked.
        Assert.True(detail.Fahrzeug.Id == 1001 && detail.IsParked);
        main = await app.Tippe<MainPageViewModel>(detail.BackToMainCommand);

        var teaser = app.Page.GetVisualTreeDescendants().OfType<TeaserStandard>().Single();
        ((IButtonController)teaser.GetVisualTreeDescendants().OfType<Button>().Single()).SendClicked();
        // The link opens in the system browser; the request records the kind, the URL and the
        // launch mode.
        Assert.Equal(new DeviceRequest("Browser", "https://www.autoclub.example/mitgliedschaft/", "SystemPreferred"), PlatformStandIn.Requests[^1]);

        await app.Tippe<ComparisonPageViewModel>(main.ShowComparisonCommand);
        Assert.IsType<ComparisonPage>(app.Page);
    }

    [Fact]
    public async Task GeparkteAutos_ZaehlerUndLoeschenNurNachBestaetigung()
    {
        var app = await StartMitGeparkten(1001, 1002);
        var main = app.ViewModel<MainPageViewModel>();
        Assert.Equal("2 von 4 belegt", Belegt(app));

        PhoneWindow.AlertAnswer = false;
        main.ParkedCars[0].DeleteParkedCommand.Execute(main.ParkedCars[0].Fahrzeug);
        await PhoneApp.Until(() => PlatformStandIn.Requests[^1].Kind == "Alert");
        // The recorded alert holds its title, its message and the answer given.
        Assert.Equal(new DeviceRequest("Alert", "Löschen", "Fahrzeug aus dem Parkplatz löschen? -> Nein"), PlatformStandIn.Requests[^1]);
        // Declining leaves both cars parked, in their order.
        Assert.Equal([1001, 1002], main.ParkedCars.Select(c => c.Fahrzeug.Id));

        PhoneWindow.AlertAnswer = true;
        main.ParkedCars[0].DeleteParkedCommand.Execute(main.ParkedCars[0].Fahrzeug);
        // After confirming, the first car is removed, leaving only 1002 and one occupied slot.
        await PhoneApp.Until(() => main.ParkedCars.Count == 1);
        Assert.Equal(1002, main.ParkedCars[0].Fahrzeug.Id);
        Assert.Equal("1 von 4 belegt", Belegt(app));
    }

    [Fact]
    public async Task Vergleich_KartenUndDatengruppenJeAuto_AutoOeffnenLoeschenBisLeer()
    {
        // Parked by id, so not fully loaded: the comparison fetches the rest.
        var app = await StartMitGeparkten(1001, 1004);
        var vergleich = await Vergleich(app, app.ViewModel<MainPageViewModel>().ShowComparisonCommand);
        // The comparison shows seven data groups in a fixed order.
        Assert.Equal(["Allgemein", "Motor und Antrieb", "Umwelt", "Gewichte", "Preis", "Laufende Kosten", "Allgemeine Kosten"],
            vergleich.TechnicalDataGroups.Select(g => g.Name));
        // ParkedCars[1] is 1004, parked second; its card's single label holds the full model name.
        var karte = Karte(app, vergleich.ParkedCars[1]);
        Assert.Equal("Alvaro Volta e-Drive 58 kWh", karte.GetVisualTreeDescendants().OfType<Label>().Single().Text);
        // The card's width follows the view model's column width.
        Assert.Equal(vergleich.ColumnWidth, ((ContentView)karte).Content.WidthRequest);

        // A group starts closed; opening it fills its grid (name and value per car, one column per car).
        var umwelt = app.Page.GetVisualTreeDescendants().OfType<AccordionView>().Single(a => ((ComparisonDataGroup)a.DataSource).Name == "Umwelt");
        var inhalt = umwelt.FindByName<ContentView>("_accContent");
        // Waits until the closed accordion has hidden its content area.
        await PhoneApp.Until(() => !inhalt.IsVisible);
        umwelt.IsOpen = true;
        var grid = umwelt.GetVisualTreeDescendants().OfType<TechnicalDataGrid>().Single();
        // Opening builds the grid. ContentIsLoaded signals that its cells are filled, so reading
        // them earlier could find them empty.
        await PhoneApp.Until(() => umwelt.ContentIsLoaded);
        // Each Frame is one cell; its labels give that cell's texts in order.
        var zellen = grid.GetVisualTreeDescendants().OfType<Frame>().Select(f => f.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text)).ToList();
        Assert.Equal(["Verbrauch kombiniert", "5,4 l/100 km"], zellen[0]);
        Assert.Equal(["Stromverbrauch kombiniert", "16,2 kWh/100 km"], zellen[3]);
        umwelt.IsOpen = false;
        await PhoneApp.Until(() => !inhalt.IsVisible);

        ((IButtonController)karte.GetVisualTreeDescendants().OfType<ImageButton>().Single()).SendClicked();
        await PhoneApp.Until(() => app.Page.BindingContext is VehicleDetailPageViewModel { Fahrzeug.Id: 1004 });
        // Going back restores the same comparison view model, so the vergleich reference stays
        // valid.
        await app.Shell.GoToAsync("..");

        var loeschen = Karte(app, vergleich.ParkedCars[0]).GetVisualTreeDescendants()
            .SelectMany(v => ((View)v).GestureRecognizers).OfType<TapGestureRecognizer>().Single();
        loeschen.Command.Execute(loeschen.CommandParameter);
        // Removing one car updates the headline to the singular form and leaves only 1004.
        await PhoneApp.Until(() => vergleich.Headline == "1 Auto im Vergleich" && !vergleich.SpinnerVisible);
        Assert.Equal(1004, vergleich.ParkedCars.Single().Fahrzeug.Id);
        // Here the delete command runs straight from the view model with a null parameter.
        vergleich.ParkedCars[0].DeleteParkedCommand.Execute(null);
        await PhoneApp.Until(() => vergleich.PlaceholderParkedCarsVisible && !vergleich.SpinnerVisible);
        // With no cars left, the comparison shows its placeholder and hides the content.
        Assert.True(vergleich.Headline == "0 Autos im Vergleich" && !vergleich.ContentVisible);
        await app.Tippe<VehicleSearchPageViewModel>(vergleich.VehicleSearchCommand);
    }

    [Fact]
    public async Task Vergleich_DrehenBautDieSeiteEinmalNeuMitQuerformatBreiten()
    {
        var app = await StartMitGeparkten(1001, 1002);
        // An earlier visit leaves its view model behind; only the shown one rebuilds the page.
        var main = app.ViewModel<MainPageViewModel>();
        // Opening the comparison, going back and opening it again leaves an earlier view model
        // behind.
        await app.Tippe<MainPageViewModel>((await Vergleich(app, main.ShowComparisonCommand)).BackToMainCommand);
        var vergleich = await Vergleich(app, main.ShowComparisonCommand);
        // In portrait the width is 1080 px / 2.75 density / 2 cars: 392.7 / 2 = 196.4, floored to
        // 196.
        Assert.Equal(Math.Floor(1080 / 2.75 / 2), Math.Floor(vergleich.ColumnWidth));
        var (alteSeite, wechsel) = (app.Page, new List<ShellNavigationSource>());
        app.Shell.Navigated += (_, e) => wechsel.Add(e.Source);

        // Warte applies the change and waits for a comparison view model to be shown again after
        // the rebuild.
        await app.Warte<ComparisonPageViewModel>(() => PlatformStandIn.DeviceDisplay.MainDisplayInfo =
            new DisplayInfo(2400, 1080, 2.75, DisplayOrientation.Landscape, DisplayRotation.Rotation90));
        Assert.NotEqual(alteSeite, app.Page);
        // The pause lets any further navigation land, so the check below can prove the page was
        // rebuilt only once.
        await Task.Delay(300);
        // The rebuild pushes a new page and removes the old one, exactly once.
        Assert.Equal([ShellNavigationSource.Push, ShellNavigationSource.Remove], wechsel);
        // Above the root, the stack holds only the new comparison page.
        Assert.Equal([typeof(ComparisonPage)], app.Shell.Navigation.NavigationStack.Skip(1).Select(p => p.GetType()));
        // In landscape: (2400 / 2.75 - 100) / 2 = (872.7 - 100) / 2 = 386.4, floored to 386.
        Assert.Equal(Math.Floor((2400 / 2.75 - 100) / 2), Math.Floor(app.ViewModel<ComparisonPageViewModel>().ColumnWidth));

        // Only the shown page's accordions still listen to the display; the closed pages' are let go.
        var hoerer = (Delegate)typeof(StandInDeviceDisplay).GetField(nameof(StandInDeviceDisplay.MainDisplayInfoChanged),
            BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(PlatformStandIn.DeviceDisplay);
        var akkordeons = hoerer.GetInvocationList().Select(h => h.Target).OfType<AccordionView>().ToHashSet();
        // There is one listening accordion per data group on the shown page, and no more.
        Assert.Equal(app.ViewModel<ComparisonPageViewModel>().TechnicalDataGroups.Count, akkordeons.Count);
        // The listeners are exactly the shown page's accordions, so none from the removed pages
        // remain.
        Assert.Equal(app.Page.GetVisualTreeDescendants().OfType<AccordionView>().ToHashSet(), akkordeons);
    }

    [Fact]
    public async Task Vergleich_OhneInternet_ZeigtOfflineView_ErneutLadenHoltDieDaten()
    {
        var app = await StartMitGeparkten(1001);
        // Cutting the network before the tap makes the comparison's fetch of the full car data
        // fail.
        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.None;
        var vergleich = await app.Tippe<ComparisonPageViewModel>(app.ViewModel<MainPageViewModel>().ShowComparisonCommand);
        await PhoneApp.Until(() => vergleich.OfflineVisible && !vergleich.SpinnerVisible);
        // In the offline state the content area is hidden.
        Assert.False(vergleich.ContentVisible);

        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.Internet;
        ((IButtonController)app.Page.FindByName<OfflineView>("_offlineView").FindByName<Button>("ReloadButton")).SendClicked();
        await PhoneApp.Until(() => vergleich.TechnicalDataGroups != null && !vergleich.SpinnerVisible);
        // Once reloaded, the car parked by id has had its full data fetched.
        Assert.True(vergleich.ContentVisible && !vergleich.OfflineVisible && vergleich.ParkedCars[0].Fahrzeug.FullyLoaded);
    }
}
