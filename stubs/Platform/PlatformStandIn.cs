// Stand-in for the phone platform: what Android sets up before a MAUI app is built (the main-thread
// dispatcher and the Essentials implementations behind Preferences.Default, Connectivity.Current, ...).
using System.Reflection;

namespace Cynolin.AutoDb.Platform;

/// <summary>
/// Installs the stand-in platform. Call <see cref="Install"/> before MauiProgram.CreateMauiApp().
/// </summary>
public static class PlatformStandIn
{
    private static readonly List<DeviceRequest> _requests = [];

    public static StandInConnectivity Connectivity { get; private set; }
    public static StandInDeviceDisplay DeviceDisplay { get; private set; }

    /// <summary>Every request handed to the device (browser, launcher, e-mail, share), oldest first.</summary>
    public static IReadOnlyList<DeviceRequest> Requests
    {
        get { lock (_requests) return _requests.ToList(); }
    }

    /// <summary>
    /// Installs the dispatcher and fresh Essentials implementations over the data folder, which holds the
    /// preferences file and the app's data and cache folders (argument, else a folder under the temp folder).
    /// Calling it again with the same folder acts like a restart of the phone: stored preferences stay.
    /// </summary>
    public static void Install(string dataFolder = null)
    {
        var folder = Path.GetFullPath(dataFolder ?? Path.Combine(Path.GetTempPath(), "Cynolin.AutoDb.Platform"));
        Directory.CreateDirectory(folder);

        DispatcherProvider.SetCurrent(new StandInDispatcherProvider());
        DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, StandInFontNamedSizes>();

        Connectivity = new StandInConnectivity();
        DeviceDisplay = new StandInDeviceDisplay();
        var deviceRequests = new StandInDeviceRequests(Record);

        Hook(typeof(Preferences), "SetDefault", new StandInPreferences(Path.Combine(folder, "preferences.json")));
        Hook(typeof(Microsoft.Maui.Networking.Connectivity), "SetCurrent", Connectivity);
        Hook(typeof(Microsoft.Maui.Devices.DeviceDisplay), "SetCurrent", DeviceDisplay);
        Hook(typeof(DeviceInfo), "SetCurrent", new StandInDeviceInfo());
        Hook(typeof(AppInfo), "SetCurrent", new StandInAppInfo());
        Hook(typeof(FileSystem), "SetCurrent", new StandInFileSystem(folder));
        Hook(typeof(Browser), "SetDefault", deviceRequests);
        Hook(typeof(Launcher), "SetDefault", deviceRequests);
        Hook(typeof(Email), "SetDefault", deviceRequests);
        Hook(typeof(Share), "SetDefault", deviceRequests);
    }

    /// <summary>Calls the internal static hook MAUI keeps for a platform implementation.</summary>
    private static void Hook(Type essentials, string hookName, object implementation)
    {
        var hook = essentials.GetMethod(hookName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(essentials.FullName, hookName);
        hook.Invoke(null, [implementation]);
    }

    internal static void Record(DeviceRequest request)
    {
        lock (_requests) _requests.Add(request);
        Console.WriteLine($"[device] {request.Kind}: {request.Target}{(request.Detail == null ? "" : $" ({request.Detail})")}");
    }
}

/// <summary>One request the app handed to the device, e.g. Kind "Browser", Target the URL.</summary>
public sealed record DeviceRequest(string Kind, string Target, string Detail);
