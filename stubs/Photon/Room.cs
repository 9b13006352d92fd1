// Stand-in for Photon PUN (classic): rooms (RoomInfo as the lobby lists it, Room as joined), RoomOptions and TypedLobby.
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// A room as the lobby lists it: a snapshot holding only the properties named for the lobby.
/// </summary>
public class RoomInfo
{
    protected bool open = true;
    protected int playerCount;

    public string Name { get; protected set; }
    public byte MaxPlayers { get; protected set; }
    public bool IsOpen { get { return open; } }
    public virtual int PlayerCount { get { return playerCount; } }
    public Hashtable CustomProperties { get; protected set; }

    protected RoomInfo()
    {
    }

    internal RoomInfo(Room room)
    {
        Name = room.Name;
        MaxPlayers = room.MaxPlayers;
        open = room.IsOpen;
        playerCount = room.PlayerCount;
        CustomProperties = new Hashtable();
        foreach (string key in room.lobbyProperties)
        {
            if (room.CustomProperties.ContainsKey(key))
                CustomProperties[key] = room.CustomProperties[key];
        }
    }
}

/// <summary>
/// A room this client made (it is its master); remote players are added by the host (PhotonCloud).
/// </summary>
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly string[] lobbyProperties;
    internal readonly bool visible;
    internal readonly bool publishUserId;
    internal int masterClientId;
    int lastActorId;

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options.MaxPlayers;
        visible = options.IsVisible;
        publishUserId = options.PublishUserId;
        lobbyProperties = options.CustomRoomPropertiesForLobby ?? new string[0];
        CustomProperties = new Hashtable();
        if (options.CustomRoomProperties != null)
        {
            foreach (var pair in options.CustomRoomProperties)
                CustomProperties[pair.Key] = pair.Value;
        }
    }

    public new bool IsOpen
    {
        get { return open; }
        set { open = value; }
    }

    public override int PlayerCount
    {
        get { return players.Count; }
    }

    internal bool IsFull
    {
        get { return MaxPlayers > 0 && players.Count >= MaxPlayers; }
    }

    /// <summary>
    /// Adds a player with the next actor number (numbers are never reused in a room).
    /// </summary>
    internal void Add(PhotonPlayer player)
    {
        player.ID = ++lastActorId;
        players.Add(player);
    }

    internal PhotonPlayer Find(int id)
    {
        return players.FirstOrDefault(p => p.ID == id);
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool PublishUserId;
    public bool IsVisible = true;
    public bool CleanupCacheOnLeave = true;
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}
