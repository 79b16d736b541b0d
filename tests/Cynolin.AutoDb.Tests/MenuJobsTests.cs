/*
 * Tests the brand list, the menu, the theme choice and the info pages, reached from the main page
 * as a user taps through them. StartAufHauptseite can first run the app once to get past the
 * walkthrough. It then starts a second app on the same storage with the requested network state
 * and waits for the main page. Each test gets its own storage directory. Tests that start offline
 * or change the theme rely on that, as does the restart that checks the theme was saved.
 */
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.Pages.ComparisonPage;
using Cynolin.AutoDb.App.Pages.ContactPage;
using Cynolin.AutoDb.App.Pages.ImprintPage;
using Cynolin.AutoDb.App.Pages.InfoPage;
using Cynolin.AutoDb.App.Pages.MarkenListPage;
using Cynolin.AutoDb.App.Pages.MenuPage.Popups;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.MarkenListPage;
using Cynolin.AutoDb.App.ViewModels.MenuPage;
using Cynolin.AutoDb.App.ViewModels.MenuPage.Popups;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.ViewModels.MainPage;
using Microsoft.Maui.Networking;
using Mopups.Services;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>Brand list, menu, theme and info pages, reached from the main page as a user taps through them.</summary>
[Collection(nameof(SpeicherCollection))]
public class MenuJobsTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    /// <summary>
    /// One fresh GUID directory per test instance, shared only by the app starts within the same
    /// test.
    /// </summary>
    private readonly string _phone = Path.Combine(Path.GetTempPath(), "autodb-tests", Guid.NewGuid().ToString("N"));

    /// <summary>Starts the app past the walkthrough and waits for the main page's brand tiles.</summary>
    private async Task<PhoneApp> StartAufHauptseite(NetworkAccess network = NetworkAccess.Internet, bool ersterStart = true)
    {
        // Skipped on a later start in the same test, where the walkthrough was already finished.
        if (ersterStart)
        {
            PhoneApp.Start(_phone, backend.Url).ViewModel<InfoPageViewModel>().BackToMainCommand.Execute(null);
        }
        // The network state is set at start-up, so a test can begin offline before any page loads.
        var app = PhoneApp.Start(_phone, backend.Url, network);
        await PhoneApp.Until(() => app.Page.BindingContext is MainPageViewModel { SpinnerVisible: false });
        return app;
    }

    [Fact]
    public async Task Markenliste_AlleZeigen_SucheFiltert_MarkeOeffnetSucheMitMarke()
    {
        var app = await StartAufHauptseite();
        var main = app.ViewModel<MainPageViewModel>();
        // Tapping the last suggested entry opens the full brand list, not a search.
        var marken = await app.Tippe<MarkenListPageViewModel>(main.VehicleSearchWithMarkeCommand, main.SuggestedMarken[^1]);
        Assert.IsType<MarkenListPage>(app.Page);
        Assert.Equal(["Alvaro", "Brenner", "Corvin", "Dalmont"], marken.ListMarken.Select(m => m.Bezeichnung));

        marken.SearchText = "AL";
        // Matching ignores case and can hit inside a name: "AL" finds "Alvaro" and "Dalmont" but
        // neither "Brenner" nor "Corvin".
        Assert.Equal(["Alvaro", "Dalmont"], marken.ListMarken.Select(m => m.Bezeichnung));
        marken.SearchText = "ALx";
        // No match hides the list and shows the empty state.
        Assert.True(marken.EmptyStateVisible && !marken.ListVisible);
        marken.SearchText = "";
        // An empty search text brings back all four brands.
        Assert.Equal(4, marken.ListMarken.Count);
        Assert.True(marken.ListVisible && !marken.EmptyStateVisible);

        // ListMarken[2] is "Corvin", which becomes the search page's chosen brand.
        var suche = await app.Tippe<VehicleSearchPageViewModel>(marken.VehicleSearchWithMarkeCommand, marken.ListMarken[2]);
        Assert.Equal("Corvin", suche.SelectedMarke.Bezeichnung);
    }

    [Fact]
    public async Task Markenliste_OhneInternet_ZeigtOfflineView_ErneutLadenHoltMarken()
    {
        var app = await StartAufHauptseite(NetworkAccess.None);
        var marken = await app.Tippe<MarkenListPageViewModel>(app.ViewModel<MainPageViewModel>().ShowMarkenListCommand);
        // Started offline, the brand list shows its offline view instead of content.
        Assert.True(marken.OfflineVisible && !marken.ContentVisible);
        marken.SearchText = "AL";
        // Filtering while no brands are loaded falls to the empty state.
        Assert.True(marken.EmptyStateVisible);

        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.Internet;
        var offlineView = app.Page.FindByName<OfflineView>("_offlineView");
        ((IButtonController)offlineView.FindByName<Button>("ReloadButton")).SendClicked();
        // After the reload, the four brands arrive and the spinner is gone.
        await PhoneApp.Until(() => marken.ListMarken?.Count == 4 && !marken.SpinnerVisible);
        Assert.True(marken.ContentVisible && !marken.OfflineVisible);
        Assert.True(marken.ListVisible && !marken.EmptyStateVisible);
    }

    [Fact]
    public async Task Menue_ZeigtVersion_OeffnetSeitenUndLinks_ZurueckZurHauptseite()
    {
        var app = await StartAufHauptseite();
        var menu = await app.Tippe<MenuPageViewModel>(app.ViewModel<MainPageViewModel>().MenuCommand);
        // The version shown in the menu is the one AppInfo reports.
        Assert.Equal(AppInfo.Current.VersionString, menu.AppVersion);

        var anfragen = PlatformStandIn.Requests.Count;
        menu.ShowBecomeMemberCommand.Execute(null);
        menu.ShowRoadsideAssistenceCommand.Execute(null);
        // Both links have to be recorded before the check; each opens in the browser.
        await PhoneApp.Until(() => PlatformStandIn.Requests.Count == anfragen + 2 && !menu.SpinnerVisible);
        Assert.Equal(["https://www.autoclub.example/mitgliedschaft/", "https://www.autoclub.example/pannenhilfe/"],
            PlatformStandIn.Requests.Skip(anfragen).Where(r => r.Kind == "Browser").Select(r => r.Target));

        foreach (var (zeige, seite) in new (Func<MenuPageViewModel, System.Windows.Input.ICommand>, Type)[]
                 {
                     (m => m.ShowComparisonCommand, typeof(ComparisonPage)), (m => m.ShowImprintCommand, typeof(ImprintPage)),
                     (m => m.ShowInfoCommand, typeof(InfoPage)), (m => m.ShowContactCommand, typeof(ContactPage)),
                 })
        {
            // Each entry opens its page, and the loop checks the page type against the one
            // expected.
            zeige(menu).Execute(null);
            await PhoneApp.Until(() => app.Page.GetType() == seite && !menu.SpinnerVisible);
            Assert.NotNull(app.Page.BindingContext);
            // The pages use different view model types, so BackToMainCommand is found by name. The
            // ! makes a page without that property fail here.
            var zurueck = app.Page.BindingContext.GetType().GetProperty("BackToMainCommand")!.GetValue(app.Page.BindingContext);
            await app.Tippe<MainPageViewModel>((System.Windows.Input.ICommand)zurueck);
            // The menu is opened again for the next entry, so menu always refers to the view model
            // currently shown.
            menu = await app.Tippe<MenuPageViewModel>(app.ViewModel<MainPageViewModel>().MenuCommand);
        }
        await app.Tippe<MainPageViewModel>(menu.BackToMainCommand);
    }

    [Fact]
    public async Task Erscheinungsbild_AuswahlGiltSofort_UndNachNeustart()
    {
        var app = await StartAufHauptseite();
        var menu = await app.Tippe<MenuPageViewModel>(app.ViewModel<MainPageViewModel>().MenuCommand);
        // A fresh install follows the system theme.
        Assert.Equal("Systemeinstellung", menu.CurrentTheme);

        menu.ShowThemePopupCommand.Execute(null);
        var popup = Assert.IsType<ThemePopup>(Assert.Single(MopupService.Instance.PopupStack));
        var auswahl = Assert.IsType<ThemePopupViewModel>(popup.BindingContext);
        Assert.Equal(["Hell", "Dunkel", "Systemeinstellung"], auswahl.Entries.Select(e => e.Description));
        // Only the system entry is selected at first; its value is "Unspecified".
        Assert.Equal("Unspecified", Assert.Single(auswahl.Entries, e => e.Selected).Value);

        auswahl.RadioButtonClicked.Execute(auswahl.Entries.Single(e => e.Description == "Dunkel").Value);
        // Choosing an entry closes the popup and updates the menu's label.
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 0 && menu.CurrentTheme == "Dunkel");
        // The choice takes effect at once on the running application.
        Assert.Equal(AppTheme.Dark, Application.Current!.UserAppTheme);

        // A restart on the same storage without the walkthrough step checks that the theme was
        // saved and applied again at start-up.
        app = await StartAufHauptseite(ersterStart: false);
        Assert.Equal(AppTheme.Dark, Application.Current!.UserAppTheme);
        menu = await app.Tippe<MenuPageViewModel>(app.ViewModel<MainPageViewModel>().MenuCommand);
        Assert.Equal("Dunkel", menu.CurrentTheme);
    }

    [Fact]
    public async Task Infoseiten_OeffnenUndFuehrenZurueck_KontaktSchreibtMail()
    {
        var app = await StartAufHauptseite();
        var menu = await app.Tippe<MenuPageViewModel>(app.ViewModel<MainPageViewModel>().MenuCommand);
        // The contact page uses InfoPageViewModel like the other info pages.
        var kontakt = await app.Tippe<InfoPageViewModel>(menu.ShowContactCommand);
        var mailTipp = app.Page.GetVisualTreeDescendants().OfType<View>().SelectMany(v => v.GestureRecognizers)
            .OfType<TapGestureRecognizer>().Single(t => t.Command == kontakt.EmailCommand);
        mailTipp.Command.Execute(mailTipp.CommandParameter);
        await PhoneApp.Until(() => PlatformStandIn.Requests[^1].Kind == "Email");
        // The mail goes to the contact address; the request's third field is the fixed app title
        // text.
        Assert.Equal(new DeviceRequest("Email", "feedback@contact.example", "CYNOLIN Autodatenbank App"), PlatformStandIn.Requests[^1]);

        // From the vehicle detail page: "weitere Infos" of the Autotest and of the cost calculation.
        await app.Shell.GoToAsync("VehicleDetailPage", new Dictionary<string, object> { { "Fahrzeuge", new Fahrzeuge { Id = 1001 } } });
        var detail = app.ViewModel<VehicleDetailPageViewModel>();
        // Waits for the full data, so the info commands of the test and cost sections are
        // available.
        await PhoneApp.Until(() => detail.Fahrzeug.FullyLoaded && !detail.SpinnerVisible);
        await app.Tippe<InfoPageViewModel>(detail.AutotestWeitereInfosCommand);
        // The test's "weitere Infos" opens its own info page type.
        Assert.IsType<TestInfoPage>(app.Page);
        // Going back returns to the same detail view model, so its commands can be used again.
        await app.Shell.GoToAsync("..");
        await app.Tippe<InfoPageViewModel>(detail.BerechnungWeitereInfosCommand);
        Assert.IsType<BerechnenInfoPage>(app.Page);
        // Info pages also lead back to the main page through BackToMainCommand.
        await app.Tippe<MainPageViewModel>(app.ViewModel<InfoPageViewModel>().BackToMainCommand);
    }
}
