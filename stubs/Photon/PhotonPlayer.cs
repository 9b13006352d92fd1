// Stand-in for Photon PUN (classic): PhotonPlayer, one player (actor) of the room.

/// <summary>
/// A player: the local one (PhotonNetwork.player) or a remote one that the host added to the room.
/// ID is the actor number in the room, -1 outside a room.
/// </summary>
public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }

    internal PhotonPlayer(int id, string nickName, string userId)
    {
        ID = id;
        NickName = nickName;
        UserId = userId;
    }
}
