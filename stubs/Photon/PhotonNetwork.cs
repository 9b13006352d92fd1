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
    internal enum ClientState { Disconnected, Connecting, ConnectedToMaster, JoinedLobby, Joining, Joined }

    const string LocalUserId = "local-user";

    internal static ClientState state = ClientState.Disconnected;
    static readonly List<Action> pending = new List<Action>();
    static int session;
    static int lastRoomNumber;
    static int lastViewSubId;
    static bool fetchingFriends;

    public static PhotonPlayer player { get; private set; } = NewLocalPlayer();
    public static Room room { get; private set; }
    public static AuthenticationValues AuthValues { get; set; }
    public static List<FriendInfo> Friends { get; private set; }
    public static int sendRate { get; set; } = 20;
    public static int sendRateOnSerialize { get; set; } = 10;

    public static string playerName
    {
        get { return player.NickName; }
    }

    public static bool connected
    {
        get { return state != ClientState.Disconnected && state != ClientState.Connecting; }
    }

    public static bool inRoom
    {
        get { return room != null; }
    }

    public static bool isMasterClient
    {
        get { return inRoom && room.masterClientId == player.ID; }
    }

    /// <summary>
    /// The players in the room, this client first; empty outside a room.
    /// </summary>
    public static PhotonPlayer[] playerList
    {
        get { return inRoom ? room.players.OrderBy(p => p.ID).ToArray() : new PhotonPlayer[0]; }
    }

    #region Connection

    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        return Connect("the best region");
    }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        return Connect("region " + region);
    }

    static bool Connect(string where)
    {
        if (state != ClientState.Disconnected)
        {
            Debug.LogWarning("PhotonNetwork: can connect only while disconnected (now " + state + ").");
            return false;
        }

        state = ClientState.Connecting;
        Later(() =>
        {
            state = ClientState.ConnectedToMaster;
            player.UserId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : LocalUserId;
            Debug.Log("PhotonNetwork: connected to " + where + ".");
            Raise("OnConnectedToPhoton");
            Raise("OnConnectedToMaster");
        });
        return true;
    }

    /// <summary>
    /// Leaves the room (which ends it) and the server at once; OnDisconnectedFromPhoton follows on
    /// the next frame. Answers still due from before are dropped.
    /// </summary>
    public static void Disconnect()
    {
        if (state == ClientState.Disconnected)
        {
            Debug.LogWarning("PhotonNetwork: Disconnect while not connected. Nothing changed.");
            return;
        }

        LoseConnection();
        Later(() => Raise("OnDisconnectedFromPhoton"));
    }

    internal static void LoseConnection()
    {
        session++;
        pending.Clear();
        state = ClientState.Disconnected;
        fetchingFriends = false;
        room = null;
        player.ID = -1;
    }

    #endregion

    #region Lobby and rooms

    public static bool JoinLobby()
    {
        if (!OnMaster("JoinLobby"))
            return false;

        Later(() =>
        {
            if (state == ClientState.ConnectedToMaster)
                state = ClientState.JoinedLobby;
            Raise("OnJoinedLobby");
            Raise("OnReceivedRoomListUpdate");
        });
        return true;
    }

    /// <summary>
    /// The lobby's list: this client's own room if it is visible, with only its lobby properties.
    /// (A room ends when its maker leaves it, so out of a room, where the lobby is, it is empty.)
    /// </summary>
    public static RoomInfo[] GetRoomList()
    {
        return inRoom && room.visible ? new[] { new RoomInfo(room) } : new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster("CreateRoom"))
            return false;

        state = ClientState.Joining;
        RoomOptions options = roomOptions ?? new RoomOptions();
        Later(() =>
        {
            string name = string.IsNullOrEmpty(roomName) ? "room-" + (++lastRoomNumber) : roomName;
            var created = new Room(name, options);
            created.Add(player);
            created.masterClientId = player.ID;
            room = created;
            state = ClientState.Joined;
            Debug.Log("PhotonNetwork: created room " + name + " (" + created.MaxPlayers + " players).");
            Raise("OnCreatedRoom");
            Raise("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>
    /// Joins a room by name. The only rooms are this client's own and a room ends when its maker
    /// leaves it, so out of a room no room of that name is there: Photon's GameDoesNotExist.
    /// </summary>
    public static bool JoinRoom(string roomName, string[] expectedUsers)
    {
        if (!OnMaster("JoinRoom"))
            return false;

        ClientState before = state;
        state = ClientState.Joining;
        Later(() =>
        {
            state = before;
            RaiseFailure("OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "Game " + roomName + " does not exist");
        });
        return true;
    }

    /// <summary>
    /// No other client has a room open, so no random room is ever found.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!OnMaster("JoinRandomRoom"))
            return false;

        ClientState before = state;
        state = ClientState.Joining;
        Later(() =>
        {
            state = before;
            RaiseFailure("OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "No match found");
        });
        return true;
    }

    /// <summary>
    /// Loads the scene; with one client there is nobody to take it along.
    /// </summary>
    public static void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// A view id owned by this player: its actor number times 1000 plus the next number.
    /// </summary>
    public static int AllocateViewID()
    {
        lastViewSubId++;
        return player.ID * PhotonView.MaxViewIds + lastViewSubId;
    }

    internal static PhotonPlayer FindPlayer(int id)
    {
        return inRoom ? room.Find(id) : null;
    }

    #endregion

    #region Friends

    /// <summary>
    /// Looks the users up on the next frame (Friends, then OnUpdatedFriendList): a user is online
    /// when it is this client or a player of its room.
    /// </summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        if (friendsToFind == null || friendsToFind.Length == 0 || fetchingFriends || !OnMaster("FindFriends"))
            return false;

        fetchingFriends = true;
        string[] ids = (string[])friendsToFind.Clone();
        Later(() =>
        {
            fetchingFriends = false;
            Friends = ids.Select(id =>
            {
                var friend = new FriendInfo { UserId = id };
                if (id == player.UserId)
                {
                    friend.IsOnline = true;
                    friend.Room = inRoom ? room.Name : string.Empty;
                }
                else if (inRoom && room.players.Any(p => p.UserId == id))
                {
                    friend.IsOnline = true;
                    friend.Room = room.Name;
                }
                return friend;
            }).ToList();
            Raise("OnUpdatedFriendList");
        });
        return true;
    }

    #endregion

    #region The stand-in's machinery

    static PhotonPlayer NewLocalPlayer()
    {
        return new PhotonPlayer(-1, string.Empty, null);
    }

    /// <summary>
    /// Operations on rooms and friends are made on the master server, out of a room and not while
    /// another join is under way.
    /// </summary>
    static bool OnMaster(string operation)
    {
        if (state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby)
            return true;
        Debug.LogError("PhotonNetwork." + operation + " failed: the client is not on the master server, out of a room and ready (now " + state + ").");
        return false;
    }

    /// <summary>
    /// Runs the action on the next frame, unless the connection ends first.
    /// </summary>
    static void Later(Action action)
    {
        int queuedIn = session;
        pending.Add(() =>
        {
            if (session == queuedIn)
                action();
        });
        Engine.OnFrame -= Pump;
        Engine.OnFrame += Pump;
    }

    static void Pump()
    {
        Action[] due = pending.ToArray();
        pending.Clear();
        foreach (Action action in due)
            action();
        if (pending.Count == 0)
            Engine.OnFrame -= Pump;
    }

    internal static void Raise(string callback, params object[] args)
    {
        Engine.Broadcast(callback, args);
    }

    /// <summary>
    /// A failed operation's callback gets (code, message) as one object[] (a handler that takes no
    /// argument is called too, as by Unity's SendMessage).
    /// </summary>
    static void RaiseFailure(string callback, int code, string message)
    {
        object[] codeAndMsg = { (short)code, message };
        Debug.Log("PhotonNetwork: " + callback + " (" + code + ": " + message + ").");
        Engine.Broadcast(callback, new object[] { codeAndMsg });
    }

    internal static void ResetAll()
    {
        session++;
        pending.Clear();
        Engine.OnFrame -= Pump;
        state = ClientState.Disconnected;
        room = null;
        player = NewLocalPlayer();
        AuthValues = null;
        Friends = null;
        sendRate = 20;
        sendRateOnSerialize = 10;
        lastRoomNumber = 0;
        lastViewSubId = 0;
        fetchingFriends = false;
    }

    #endregion
}
