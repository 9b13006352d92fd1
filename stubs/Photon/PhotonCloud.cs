// Stand-in for the Photon cloud's side of Photon PUN (classic): the host or a test adds and removes remote players, delivers what they send, drops the connection, or starts over.
using System;
using System.Globalization;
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
        PhotonPlayer remote = RemotePlayer(name);
        if (remote == null)
            return;
        PhotonNetwork.room.players.Remove(remote);
        Debug.Log("PhotonCloud: " + name + " left room " + PhotonNetwork.room.Name + ".");
        PhotonNetwork.Raise("OnPhotonPlayerDisconnected", remote);
    }

    /// <summary>
    /// An RPC that the remote player of that name sent reaches this client: the [PunRPC] methods of
    /// that name and argument count on the scene's view that has them (one no player owns), with the
    /// arguments, given as text, turned into the method's parameter types, and that player as the
    /// sender.
    /// </summary>
    public static void SendRpc(string name, string methodName, params string[] args)
    {
        PhotonPlayer remote = RemotePlayer(name);
        if (remote == null)
            return;
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>().Where(v => v.viewID < PhotonView.MaxViewIds))
            if (view.Receive(methodName, args.Length, remote, declared => args.Select((a, i) => Convert.ChangeType(a, declared[i].ParameterType, CultureInfo.InvariantCulture)).ToArray()))
                return;
        Debug.LogError("PhotonCloud: no scene view has a [PunRPC] method \"" + methodName + "\" that takes " + args.Length + " argument(s).");
    }

    /// <summary>
    /// The state of the remote player's car reaches OnPhotonSerializeView on each view that player
    /// owns, as a reading stream: position, rotation, then the front wheels' steer angle.
    /// </summary>
    public static void SendState(string name, Vector3 position, Quaternion rotation, float steerAngle)
    {
        PhotonPlayer remote = RemotePlayer(name);
        if (remote == null)
            return;
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>().Where(v => v.owner == remote))
        {
            var stream = new PhotonStream();
            stream.SendNext(position);
            stream.SendNext(rotation);
            stream.SendNext(steerAngle);
            foreach (UnityEngine.MonoBehaviour behaviour in view.GetComponents<UnityEngine.MonoBehaviour>())
                Engine.Call(behaviour, "OnPhotonSerializeView", new object[] { stream, new PhotonMessageInfo { sender = remote } });
        }
    }

    /// <summary>
    /// The remote player of that name in the room who joined last.
    /// </summary>
    static PhotonPlayer RemotePlayer(string name)
    {
        PhotonPlayer remote = PhotonNetwork.playerList.LastOrDefault(p => p != PhotonNetwork.player && p.NickName == name);
        if (remote == null)
            Debug.LogWarning("PhotonCloud: no remote player " + name + " in the room.");
        return remote;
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
