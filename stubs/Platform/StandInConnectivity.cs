// Stand-in for the phone's network state (Microsoft.Maui.Networking.IConnectivity). It starts
// online; setting NetworkAccess switches the network off or on and raises ConnectivityChanged.

namespace Cynolin.AutoDb.Platform;

public sealed class StandInConnectivity : IConnectivity
{
    private NetworkAccess _networkAccess = NetworkAccess.Internet;

    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

    public NetworkAccess NetworkAccess
    {
        get => _networkAccess;
        set
        {
            if (_networkAccess == value)
            {
                return;
            }
            _networkAccess = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    /// <summary>Wi-Fi while there is any network, none without.</summary>
    public IEnumerable<ConnectionProfile> ConnectionProfiles =>
        _networkAccess == NetworkAccess.None ? [] : [ConnectionProfile.WiFi];
}
