// Stand-in for Photon PUN (classic): the small types around PhotonNetwork (targets, the RPC attribute, message info, stream, authentication, region, friends, error codes).
using System;
using System.Collections.Generic;

/// <summary>
/// Who an RPC goes to. With one client, All and AllBuffered reach it, MasterClient when it is master.
/// </summary>
public enum PhotonTargets
{
    All,
    MasterClient,
    AllBuffered
}

/// <summary>
/// Marks a method that PhotonView.RPC may call.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

/// <summary>
/// What an RPC or a serialization knows about its message.
/// </summary>
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    public PhotonMessageInfo(PhotonPlayer sender)
    {
        this.sender = sender;
    }
}

/// <summary>
/// The values one OnPhotonSerializeView writes or reads, in order. With one client nothing is sent.
/// </summary>
public class PhotonStream
{
    readonly List<object> values;
    int readIndex;

    public PhotonStream(bool write, object[] incoming = null)
    {
        isWriting = write;
        values = incoming == null ? new List<object>() : new List<object>(incoming);
    }

    public bool isWriting { get; private set; }

    public void SendNext(object value)
    {
        if (!isWriting)
            throw new InvalidOperationException("PhotonStream: SendNext on a reading stream.");
        values.Add(value);
    }

    public object ReceiveNext()
    {
        if (isWriting)
            throw new InvalidOperationException("PhotonStream: ReceiveNext on a writing stream.");
        if (readIndex >= values.Count)
            throw new InvalidOperationException("PhotonStream: nothing more to read.");
        return values[readIndex++];
    }
}

/// <summary>
/// What the client authenticates with: a user id and the parameters sent along (as a query string).
/// </summary>
public class AuthenticationValues
{
    string parameters = string.Empty;

    public string UserId { get; set; }

    public void AddAuthParameter(string key, string value)
    {
        string pair = Uri.EscapeDataString(key ?? string.Empty) + "=" + Uri.EscapeDataString(value ?? string.Empty);
        parameters = parameters.Length == 0 ? pair : parameters + "&" + pair;
    }
}

public enum CloudRegionCode
{
    none
}

/// <summary>
/// The state of one user asked for with PhotonNetwork.FindFriends.
/// </summary>
public class FriendInfo
{
    public string UserId { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }

    public bool IsInRoom
    {
        get { return IsOnline && !string.IsNullOrEmpty(Room); }
    }
}

/// <summary>
/// Photon's operation return codes.
/// </summary>
public class ErrorCode
{
    public const int MaxCcuReached = 32757;
    public const int GameDoesNotExist = 32758;
    internal const int NoRandomMatchFound = 32760;
}
