using System;
using UnityEngine;

/// <summary>
/// The driver's side of PlayerData: name and network slot, lives, score of the match and the
/// online loading state.
/// </summary>
[Serializable]
public class InfoPlayer
{
    #region Identity
    public string name;
    /// <summary>
    /// Photon player ID online; the start position offline.
    /// </summary>
    public int networkID;
    /// <summary>
    /// Index in PlayersPool.Players.
    /// </summary>
    public int listID;
    /// <summary>
    /// Colour of the name, arrow and radar mark.
    /// </summary>
    public Color Color = Color.white;
    #endregion

    #region Match
    public int Lives;
    public int damage;
    public int Kills;
    #endregion

    #region Sync
    public SyncStatus Status;
    public bool IsLoaded;
    #endregion
}
