namespace Cynolin.AutoDb.App.Service;

/// <summary>
/// The phone's network state for the views that follow it.
/// </summary>
public class NetworkService
{
    /// <summary>
    /// The one instance the views share.
    /// </summary>
    public static NetworkService Network { get; } = new NetworkService();

    /// <summary>
    /// The platform's connectivity; its ConnectivityChanged fires whenever the network access
    /// changes.
    /// </summary>
    public IConnectivity Connectivity => Microsoft.Maui.Networking.Connectivity.Current;
}
