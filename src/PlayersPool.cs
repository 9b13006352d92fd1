using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every player of the match with its car's data, ordered by networkID so that every client of a
/// room keeps the same order and a listID means the same player on all of them. A new match (a new
/// GameInit) starts with an empty pool.
/// </summary>
public class PlayersPool
{
    #region Var
    private static List<PlayerData> players = new List<PlayerData>();
    /// <summary>
    /// The match the pool belongs to.
    /// </summary>
    private static GameInit match;
    #endregion

    #region Get set
    public static List<PlayerData> Players
    {
        get
        {
            if (match != GameInit.main)
            {
                match = GameInit.main;
                players = new List<PlayerData>();
            }

            return players;
        }
    }
    #endregion

    #region Main
    /// <summary>
    /// Puts the player in its place by networkID and renumbers listIDs, e.g. offline the bots 0..4
    /// then the player 5 keep the order they came in.
    /// </summary>
    public static void Add(PlayerData data)
    {
        int index = Players.Count(x => x.player.networkID < data.player.networkID);

        Players.Insert(index, data);

        for (int i = 0; i < Players.Count; i++)
        {
            Players[i].player.listID = i;
        }
    }

    /// <summary>
    /// The player's listID; one not in the pool yet gets the place it will take, its rank by ID
    /// among the room's players, which is also its start position online.
    /// </summary>
    public static int GetID(int networkID)
    {
        PlayerData data = Players.Find(x => x.player.networkID == networkID);

        if (data != null)
            return data.player.listID;

        return PhotonNetwork.playerList.Count(x => x.ID < networkID);
    }

    public static bool IsPlayerExist(int networkID)
    {
        return Players.Exists(x => x.player.networkID == networkID);
    }

    /// <summary>
    /// Every player has got at least this far in the start chain (CUSTOMIZED counts as INITIATED).
    /// </summary>
    public static bool IsAllLoaded(SyncStatus status)
    {
        return Players.All(x => x.player.Status >= status);
    }

    /// <summary>
    /// Every player has reported its scene loaded.
    /// </summary>
    public static bool IsAllLoaded()
    {
        return Players.All(x => x.player.IsLoaded);
    }
    #endregion
}
