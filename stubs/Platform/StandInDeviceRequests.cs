// Stand-in for the phone's outward requests: Microsoft.Maui.ApplicationModel.IBrowser, ILauncher,
// Communication.IEmail and DataTransfer.IShare. The device's part is to take the request: each one is
// recorded (PlatformStandIn.Requests) and written to the console.

namespace Cynolin.AutoDb.Platform;

public sealed class StandInDeviceRequests : IBrowser, ILauncher, IEmail, IShare
{
    private readonly Action<DeviceRequest> _record;

    public StandInDeviceRequests(Action<DeviceRequest> record)
    {
        _record = record;
    }

    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        _record(new DeviceRequest("Browser", uri.ToString(), options?.LaunchMode.ToString()));
        return Task.FromResult(true);
    }

    /// <summary>
    /// Any URI counts as openable here, unlike MAUI's launcher, which asks the platform whether an
    /// app handles it.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        _record(new DeviceRequest("Launcher", uri.ToString(), null));
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        _record(new DeviceRequest("Launcher", request.File.FullPath, request.Title));
        // The result only reports whether the file exists; no app opens it, unlike the phone's
        // launcher.
        return Task.FromResult(File.Exists(request.File.FullPath));
    }

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);

    public bool IsComposeSupported => true;

    public Task ComposeAsync(EmailMessage message)
    {
        _record(new DeviceRequest("Email", string.Join(", ", message?.To ?? []), message?.Subject));
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareTextRequest request)
    {
        _record(new DeviceRequest("Share", request.Uri ?? request.Text, request.Title));
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareFileRequest request)
    {
        _record(new DeviceRequest("Share", request.File.FullPath, request.Title));
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareMultipleFilesRequest request)
    {
        _record(new DeviceRequest("Share", string.Join(", ", request.Files.Select(f => f.FullPath)), request.Title));
        return Task.CompletedTask;
    }
}
