// Stand-in for the phone's device facts: Microsoft.Maui.Devices.IDeviceDisplay (a phone-sized
// portrait screen), IDeviceInfo (an Android 14 phone) and Microsoft.Maui.ApplicationModel.IAppInfo.
using System.Reflection;

namespace Cynolin.AutoDb.Platform;

public sealed class StandInDeviceDisplay : IDeviceDisplay
{
    private DisplayInfo _mainDisplayInfo = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;

    public bool KeepScreenOn { get; set; }

    /// <summary>In pixels, as on the phone. Setting it (e.g. a rotation) raises MainDisplayInfoChanged.</summary>
    public DisplayInfo MainDisplayInfo
    {
        get => _mainDisplayInfo;
        set
        {
            _mainDisplayInfo = value;
            MainDisplayInfoChanged?.Invoke(this, new DisplayInfoChangedEventArgs(value));
        }
    }
}

public sealed class StandInDeviceInfo : IDeviceInfo
{
    public string Model => "Phone";
    public string Manufacturer => "Stand-in";
    public string Name => "Phone";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

/// <summary>
/// Describes the installed app: the assembly of the running Application (else the entry
/// assembly) gives name and version. The phone is set to the light theme.
/// </summary>
public sealed class StandInAppInfo : IAppInfo
{
    private static AssemblyName App =>
        (Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly())?.GetName() ?? new AssemblyName("App");

    public string PackageName => App.Name;
    public string Name => App.Name;
    public Version Version => App.Version ?? new Version(1, 0);
    public string VersionString => Version.ToString(3);
    public string BuildString => Version.Revision > 0 ? Version.Revision.ToString() : "1";
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    public void ShowSettingsUI()
    {
        Console.WriteLine($"[device] Settings: {PackageName}");
    }
}

/// <summary>
/// The phone's named font sizes in device-independent units; the app names only FontSize="Medium", others get the default.
/// </summary>
public sealed class StandInFontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Medium ? 16 : 14;
}
