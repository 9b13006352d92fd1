// Stand-in for the Photon cloud's side of Photon PUN (classic): the host or a test adds and removes remote players, drops the connection, or starts over.
using System.Linq;
using UnityEngine;

/// <summary>
/// What the other clients and the server would do. Each call takes effect at once and raises its
/// callbacks at once.
/// </summary>
public static class PhotonCloud
{
    /// <summary>
    /// A remote player named <paramref name="name"/> joins this client's room with the next actor
    /// number (OnPhotonPlayerConnected). Null when there is no room, or it is closed or full.
    /// </summary>
    public static PhotonPlayer AddRemotePlayer(string name)
    {
        Room room = PhotonNetwork.room;
        if (room == null)
        {
            Debug.LogWarning("PhotonCloud: " + name + " can't join: the client is in no room.");
            return null;
        }
        if (!room.IsOpen)
        {
            Debug.LogWarning("PhotonCloud: " + name + " can't join: room " + room.Name + " is closed.");
            return null;
        }
        if (room.IsFull)
        {
            Debug.LogWarning("PhotonCloud: " + name + " can't join: room " + room.Name + " is full.");
            return null;
        }

        var remote = new PhotonPlayer(0, name, null);
        room.Add(remote);
        if (room.publishUserId)
            remote.UserId = "remote-user-" + remote.ID;
        Debug.Log("PhotonCloud: " + name + " joined room " + room.Name + " as player " + remote.ID + ".");
        PhotonNetwork.Raise("OnPhotonPlayerConnected", remote);
        return remote;
    }

    /// <summary>
    /// The remote player of that name who joined last leaves the room (OnPhotonPlayerDisconnected).
    /// This client stays the master. False when no such player is in the room.
    /// </summary>
    public static bool RemoveRemotePlayer(string name)
    {
        Room room = PhotonNetwork.room;
        PhotonPlayer remote = room == null ? null
            : room.players.LastOrDefault(p => p != PhotonNetwork.player && p.NickName == name);
        if (remote == null)
        {
            Debug.LogWarning("PhotonCloud: no remote player " + name + " in the room.");
            return false;
        }

        room.players.Remove(remote);
        Debug.Log("PhotonCloud: " + name + " (player " + remote.ID + ") left room " + room.Name + ".");
        PhotonNetwork.Raise("OnPhotonPlayerDisconnected", remote);
        return true;
    }

    /// <summary>
    /// The connection is lost: out of the room (it ends) and the server, OnDisconnectedFromPhoton at
    /// once. False when the client was not connected or connecting.
    /// </summary>
    public static bool DropConnection()
    {
        if (PhotonNetwork.state == PhotonNetwork.ClientState.Disconnected)
        {
            Debug.LogWarning("PhotonCloud: no connection to drop.");
            return false;
        }

        PhotonNetwork.LoseConnection();
        Debug.Log("PhotonCloud: the connection is lost.");
        PhotonNetwork.Raise("OnDisconnectedFromPhoton");
        return true;
    }

    /// <summary>
    /// Back to the start: disconnected, no room, a new local player, nothing pending.
    /// </summary>
    public static void Reset()
    {
        PhotonNetwork.ResetAll();
    }
}
