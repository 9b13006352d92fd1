using UnityEngine;

/// <summary>
/// Whether the device has a network, to tell a server failure from being offline.
/// </summary>
public class OnlineStatus
{
    public static bool IsConnected
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
