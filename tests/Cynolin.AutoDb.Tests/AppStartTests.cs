/*
 * Each test starts the app through PhoneApp against the shared test backend, on a phone folder of
 * its own. The tests cover three paths: the walkthrough on a first run, then the main page's
 * suggested makes; whether a second start skips the walkthrough; and the offline view, which must
 * give way to loaded data when the network returns and come back when it drops again.
 */
using Cynolin.AutoDb.App.Pages.Walkthrough;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.ViewModels.MainPage;
using Microsoft.Maui.Networking;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>The start through MauiProgram: first run, main page data, offline view and the network coming back.</summary>
[Collection(nameof(SpeicherCollection))]
public class AppStartTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    /// <summary>
    /// xUnit builds a new class instance per test, so each test gets a fresh GUID folder and starts
    /// as a first run with no stored preferences.
    /// </summary>
    private readonly string _phone = Path.Combine(Path.GetTempPath(), "autodb-tests", Guid.NewGuid().ToString("N"));

    [Fact]
    public async Task ErsterStart_ZeigtWalkthroughDannMarken_ZweiterStartNicht()
    {
        var app = PhoneApp.Start(_phone, backend.Url);
        Assert.IsType<WalkthroughPage>(app.Page);
        app.ViewModel<InfoPageViewModel>().BackToMainCommand.Execute(null);

        await PhoneApp.Until(() => app.Page.BindingContext is MainPageViewModel { SuggestedMarken: not null });
        // Three suggested makes plus the trailing "Alle zeigen" entry that leads to the full list.
        Assert.Equal(["Alvaro", "Brenner", "Corvin", "Alle zeigen"],
            app.ViewModel<MainPageViewModel>().SuggestedMarken.Select(marke => marke.Bezeichnung));

        // A second start on the same folder keeps what the first start stored, so it must land
        // directly on the main page.
        Assert.IsType<MainPageViewModel>(PhoneApp.Start(_phone, backend.Url).Page.BindingContext);
    }

    [Fact]
    public async Task OhneInternet_ZeigtOfflineView_NetzZurueckHoltDieDaten()
    {
        // This first start only finishes the walkthrough in the folder, so the offline start below
        // opens the main page.
        PhoneApp.Start(_phone, backend.Url).ViewModel<InfoPageViewModel>().BackToMainCommand.Execute(null);
        var app = PhoneApp.Start(_phone, backend.Url, NetworkAccess.None);
        var main = app.ViewModel<MainPageViewModel>();
        await PhoneApp.Until(() => main.OfflineVisible && !main.SpinnerVisible);

        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.Internet;
        // Four entries means three makes plus "Alle zeigen", so the data really arrived after the
        // network came back.
        await PhoneApp.Until(() => main.SuggestedMarken?.Count == 4 && !main.SpinnerVisible);
        Assert.False(main.OfflineVisible);

        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.None;
        // Checked without waiting, because the setter raises ConnectivityChanged before it
        // returns.
        Assert.True(main.OfflineVisible);
    }
}
