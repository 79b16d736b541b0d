using Cynolin.AutoDb.App;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Platform;
using Microsoft.Extensions.Options;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>
/// The app on the phone stand-in: installs the platform over a data folder, builds the app through
/// MauiProgram.CreateMauiApp() with its settings pointed at the backend stand-in, and opens its window.
/// A test leaves its data folder in place: the app's work may still store into it after the test ends.
/// </summary>
public sealed class PhoneApp
{
    private readonly List<Page> _erschienen = [];

    private PhoneApp(MauiApp mauiApp, Window window)
    {
        MauiApp = mauiApp;
        Shell = (Shell)window.Page;
        ((Application)mauiApp.Services.GetRequiredService<IApplication>()).PageAppearing += (_, seite) =>
        {
            lock (_erschienen) _erschienen.Add(seite);
        };
    }

    public MauiApp MauiApp { get; }
    public Shell Shell { get; }
    public Page Page => Shell.CurrentPage;

    public static PhoneApp Start(string dataFolder, string backendUrl, NetworkAccess network = NetworkAccess.Internet)
    {
        PlatformStandIn.Install(dataFolder);
        PlatformStandIn.Connectivity.NetworkAccess = network;
        var mauiApp = MauiProgram.CreateMauiApp();
        mauiApp.Services.GetRequiredService<IOptions<BackendSettings>>().Value.Apil.Url = backendUrl;
        mauiApp.Services.GetRequiredService<IOptions<AssetSettings>>().Value.Url = backendUrl + "assets/";
        return new PhoneApp(mauiApp, PhoneWindow.Open(mauiApp));
    }

    public T ViewModel<T>() => Assert.IsType<T>(Page.BindingContext);

    /// <summary>Taps the command and waits until the page it leads to has loaded (view model T).</summary>
    public Task<T> Tippe<T>(System.Windows.Input.ICommand command, object parameter = null) where T : BaseViewModel =>
        Warte<T>(() => command.Execute(parameter));

    /// <summary>Acts and waits until a page with view model T has appeared since and has loaded.</summary>
    public async Task<T> Warte<T>(Action handlung) where T : BaseViewModel
    {
        int vorher;
        lock (_erschienen) vorher = _erschienen.Count;
        handlung();
        await Until(() => Page.BindingContext is T { SpinnerVisible: false } && Erschienen(vorher).Contains(Page));
        return ViewModel<T>();
    }

    private List<Page> Erschienen(int seit)
    {
        lock (_erschienen) return _erschienen.Skip(seit).ToList();
    }

    /// <summary>Waits, as a user would, until the app shows what is asked (5 s at most).</summary>
    public static async Task Until(Func<bool> shown)
    {
        for (var i = 0; i < 100 && !Shown(shown); i++)
        {
            await Task.Delay(50);
        }
        Assert.True(shown());
    }

    /// <summary>The app's background work may still be changing what is read: then it is not shown yet.</summary>
    private static bool Shown(Func<bool> shown)
    {
        try
        {
            return shown();
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }
}
