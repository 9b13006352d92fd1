// Stand-in for the Photon cloud's side of Photon PUN (classic): the host or a test adds and removes remote players, drops the connection, or starts over.
using System.Linq;
using UnityEngine;

/// <summary>
/// What the other clients and the server would do. Each call raises its callbacks at once.
/// </summary>
public static class PhotonCloud
{
    /// <summary>
    /// A remote player joins this client's room with the next actor number (OnPhotonPlayerConnected),
    /// if the room is open and has a free place.
    /// </summary>
    public static void AddRemotePlayer(string name)
    {
        Room room = PhotonNetwork.room;
        if (room == null || !room.IsOpen || room.PlayerCount >= room.MaxPlayers)
        {
            Debug.LogWarning("PhotonCloud: " + name + " finds no open room with a free place.");
            return;
        }
        var remote = new PhotonPlayer { NickName = name };
        room.Add(remote);
        remote.UserId = "remote-user-" + remote.ID;
        Debug.Log("PhotonCloud: " + name + " joined room " + room.Name + " as player " + remote.ID + ".");
        PhotonNetwork.Raise("OnPhotonPlayerConnected", remote);
    }

    /// <summary>
    /// The remote player of that name who joined last leaves the room (OnPhotonPlayerDisconnected).
    /// </summary>
    public static void RemoveRemotePlayer(string name)
    {
        PhotonPlayer remote = PhotonNetwork.playerList.LastOrDefault(p => p != PhotonNetwork.player && p.NickName == name);
        if (remote == null)
        {
            Debug.LogWarning("PhotonCloud: no remote player " + name + " in the room.");
            return;
        }
        PhotonNetwork.room.players.Remove(remote);
        Debug.Log("PhotonCloud: " + name + " left room " + PhotonNetwork.room.Name + ".");
        PhotonNetwork.Raise("OnPhotonPlayerDisconnected", remote);
    }

    /// <summary>
    /// The connection is lost: out of the room (it ends) and the server, OnDisconnectedFromPhoton at once.
    /// </summary>
    public static void DropConnection()
    {
        if (!PhotonNetwork.connected)
        {
            Debug.LogWarning("PhotonCloud: no connection to drop.");
            return;
        }
        PhotonNetwork.LoseConnection();
        Debug.Log("PhotonCloud: the connection is lost.");
        PhotonNetwork.Raise("OnDisconnectedFromPhoton");
    }

    /// <summary>
    /// Back to the start: disconnected, no room, a new local player, nothing pending.
    /// </summary>
    public static void Reset() => PhotonNetwork.ResetAll();
}
