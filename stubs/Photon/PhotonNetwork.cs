// Stand-in for Photon PUN (classic): PhotonNetwork for a single client with no Photon cloud.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The client's connection. Every operation is answered on the next frame, and its callbacks
/// (OnConnectedToMaster, OnJoinedRoom, ...) reach every MonoBehaviour by name, as PUN's do. There
/// are no other clients: the only rooms are the ones this client creates (it is their master), a
/// room ends when this client leaves it, and a random join finds none. Remote players come only
/// from the host, through PhotonCloud.
/// </summary>
public static class PhotonNetwork
{
    static int session, lastRoomNumber, lastViewSubId;
    static bool connecting;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static Room room { get; private set; }
    public static bool connected { get; private set; }
    public static AuthenticationValues AuthValues { get; set; }
    public static List<FriendInfo> Friends { get; private set; }
    public static int sendRate, sendRateOnSerialize;
    public static string playerName => player.NickName;
    public static bool inRoom => room != null;
    public static bool isMasterClient => inRoom && room.masterClientId == player.ID;

    /// <summary>
    /// The players in the room by actor number; empty outside a room.
    /// </summary>
    public static PhotonPlayer[] playerList => inRoom ? room.players.OrderBy(p => p.ID).ToArray() : new PhotonPlayer[0];

    public static bool ConnectToBestCloudServer(string gameVersion) => Connect();

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) => Connect();

    static bool Connect()
    {
        if (connected || connecting)
            return false;
        connecting = true;
        return Later(() =>
        {
            connecting = false;
            connected = true;
            player.UserId = AuthValues?.UserId ?? "local-user";
            Raise("OnConnectedToPhoton");
            Raise("OnConnectedToMaster");
        });
    }

    /// <summary>
    /// Leaves the room (which ends it) and the server at once; OnDisconnectedFromPhoton follows on
    /// the next frame.
    /// </summary>
    public static void Disconnect()
    {
        if (!connected && !connecting)
            return;
        LoseConnection();
        Later(() => Raise("OnDisconnectedFromPhoton"));
    }

    /// <summary>
    /// Out of the room and the server; answers still due from before are dropped.
    /// </summary>
    internal static void LoseConnection()
    {
        session++;
        connecting = connected = false;
        room = null;
        player.ID = -1;
    }

    public static bool JoinLobby() => Later(() =>
    {
        Raise("OnJoinedLobby");
        Raise("OnReceivedRoomListUpdate");
    });

    /// <summary>
    /// The lobby lists only this client's own room, so out of a room, where the lobby is, none.
    /// </summary>
    public static Room[] GetRoomList() => inRoom ? new[] { room } : new Room[0];

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Later(() =>
    {
        room = new Room { Name = roomName ?? "room-" + ++lastRoomNumber, MaxPlayers = roomOptions.MaxPlayers, CustomProperties = roomOptions.CustomRoomProperties ?? new Hashtable() };
        room.Add(player);
        room.masterClientId = player.ID;
        Debug.Log("PhotonNetwork: created room " + room.Name + " (" + room.MaxPlayers + " players).");
        Raise("OnCreatedRoom");
        Raise("OnJoinedRoom");
    });

    /// <summary>
    /// A room ends when its maker leaves it, so out of a room none of that name is there.
    /// </summary>
    public static bool JoinRoom(string roomName, string[] expectedUsers)
        => Later(() => RaiseFailure("OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "Game " + roomName + " does not exist"));

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        => Later(() => RaiseFailure("OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "No match found"));

    /// <summary>
    /// Loads the scene; with one client there is nobody to take along.
    /// </summary>
    public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

    /// <summary>
    /// A view id owned by this player: its actor number times 1000 plus the next number.
    /// </summary>
    public static int AllocateViewID() => player.ID * PhotonView.MaxViewIds + ++lastViewSubId;

    /// <summary>
    /// A user is online when it is this client or a player of its room.
    /// </summary>
    public static bool FindFriends(string[] friendsToFind) => Later(() =>
    {
        Friends = friendsToFind.Select(id =>
        {
            bool online = id == player.UserId || playerList.Any(p => p.UserId == id);
            return new FriendInfo { UserId = id, IsOnline = online, Room = online && inRoom ? room.Name : "" };
        }).ToList();
        Raise("OnUpdatedFriendList");
    });

    /// <summary>
    /// Runs the action on the next frame, unless the connection ends first.
    /// </summary>
    static bool Later(Action action)
    {
        int queuedIn = session;
        Engine.NextFrame(() =>
        {
            if (session == queuedIn)
                action();
        });
        return true;
    }

    internal static void Raise(string callback, params object[] args) => Engine.Broadcast(callback, args);

    /// <summary>
    /// A failed operation's callback gets (code, message) as one object[].
    /// </summary>
    static void RaiseFailure(string callback, int code, string message)
    {
        Debug.Log("PhotonNetwork: " + callback + " (" + code + ": " + message + ").");
        Raise(callback, new object[] { new object[] { (short)code, message } });
    }

    internal static void ResetAll()
    {
        LoseConnection();
        player = new PhotonPlayer();
        AuthValues = null;
        Friends = null;
        lastRoomNumber = lastViewSubId = 0;
    }
}
