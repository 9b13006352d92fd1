// Stand-in for Photon PUN (classic): the small types around PhotonNetwork (player, room, options, targets, the RPC attribute, message info, stream, authentication, region, friends, error codes) and ExitGames' Hashtable and OperationResponse.
using System;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// A player: the local one (PhotonNetwork.player) or a remote one that PhotonCloud added. ID is the
/// actor number in the room, -1 outside a room.
/// </summary>
public class PhotonPlayer
{
    public int ID { get; internal set; } = -1;
    public string NickName { get; set; }
    public string UserId { get; internal set; }
}

/// <summary>
/// A room this client made (it is its master); remote players come from PhotonCloud.
/// </summary>
public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterClientId;
    int lastActorId;

    public string Name { get; internal set; }
    public byte MaxPlayers { get; internal set; }
    public bool IsOpen { get; set; } = true;
    public int PlayerCount => players.Count;
    public Hashtable CustomProperties { get; internal set; }

    /// <summary>
    /// Adds a player with the next actor number (numbers are never reused in a room).
    /// </summary>
    internal void Add(PhotonPlayer player)
    {
        player.ID = ++lastActorId;
        players.Add(player);
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool PublishUserId;
    public bool IsVisible;
    public bool CleanupCacheOnLeave;
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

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

public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
}

/// <summary>
/// The values one OnPhotonSerializeView writes or reads, in order. Only PhotonCloud makes one: a
/// remote player's car state, to read.
/// </summary>
public class PhotonStream
{
    readonly Queue<object> values = new Queue<object>();

    public bool isWriting { get; internal set; }

    public void SendNext(object value) => values.Enqueue(value);

    public object ReceiveNext() => values.Dequeue();
}

/// <summary>
/// What the client authenticates with; the parameters are for a server, and there is none.
/// </summary>
public class AuthenticationValues
{
    public string UserId { get; set; }

    public void AddAuthParameter(string key, string value)
    {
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
    public bool IsInRoom => IsOnline && !string.IsNullOrEmpty(Room);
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

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Photon's property table: a dictionary whose indexer gives null for a missing key.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }

    /// <summary>
    /// The server's answer to an operation.
    /// </summary>
    public class OperationResponse
    {
        public short ReturnCode;
        public string DebugMessage;
    }
}
