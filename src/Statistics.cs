using System.Linq;
using UnityEngine;

/// <summary>
/// The player's profile and career totals in PlayerPrefs. The Set methods of the totals add one
/// match's figure to them.
/// </summary>
public class Statistics
{
    #region Const
    private const string keyNickName = "statistics_nickname";
    private const string keyAvatar = "statistics_avatar";
    private const string keyGames = "statistics_games";
    private const string keyPlaces = "statistics_places";
    private const string keyWins = "statistics_wins";
    private const string keyRank = "statistics_rank";
    private const string keyDestructions = "statistics_destructions";
    private const string keyDamage = "statistics_damage";
    private const string keyCash = "statistics_cash";
    private const string keyCoins = "statistics_coins";
    private const string keyDistance = "statistics_distance";
    #endregion

    #region Profile
    public static string NickNameGet()
    {
        return PlayerPrefs.GetString(keyNickName);
    }

    public static void NickNameSet(string value)
    {
        PlayerPrefs.SetString(keyNickName, value);
    }

    /// <summary>
    /// Index in UI_PROFILE's avatar list; 0 until one is chosen.
    /// </summary>
    public static int AvatarGet()
    {
        return PlayerPrefs.GetInt(keyAvatar);
    }

    public static void AvatarSet(int id)
    {
        PlayerPrefs.SetInt(keyAvatar, id);
    }

    /// <summary>
    /// Place in the global ranking, kept for when ranks exist.
    /// </summary>
    public static int RankGet()
    {
        return PlayerPrefs.GetInt(keyRank);
    }

    /// <summary>
    /// Owned cars, counted from CARS.
    /// </summary>
    public static int CarsGet()
    {
        return CONTENT.CARS.Keys.Count(CARS.CarGet);
    }
    #endregion

    #region Games
    /// <summary>
    /// Counts one more game.
    /// </summary>
    public static void GamesSet()
    {
        Add(keyGames, 1);
    }

    public static int GamesGet()
    {
        return PlayerPrefs.GetInt(keyGames);
    }

    /// <summary>
    /// Adds the finishing position to the sum the average place is taken from; position 1 is
    /// also a win.
    /// </summary>
    public static void PlaceSet(int position)
    {
        Add(keyPlaces, position);

        if (position == 1)
        {
            Add(keyWins, 1);
        }
    }

    /// <summary>
    /// Average finishing position, e.g. places 1, 2 and 4 give 2.33; 0 before the first game.
    /// </summary>
    public static float PlaceAprGet()
    {
        return GamesGet() == 0 ? 0f : (float)PlayerPrefs.GetInt(keyPlaces) / GamesGet();
    }

    public static int WinsGet()
    {
        return PlayerPrefs.GetInt(keyWins);
    }
    #endregion

    #region Totals
    public static void DestructionsSet(int value)
    {
        Add(keyDestructions, value);
    }

    public static int DestructionsGet()
    {
        return PlayerPrefs.GetInt(keyDestructions);
    }

    public static void DamageSet(int value)
    {
        Add(keyDamage, value);
    }

    public static int DamageGet()
    {
        return PlayerPrefs.GetInt(keyDamage);
    }

    public static void CashSet(int value)
    {
        Add(keyCash, value);
    }

    public static int CashGet()
    {
        return PlayerPrefs.GetInt(keyCash);
    }

    public static void CoinsSet(int value)
    {
        Add(keyCoins, value);
    }

    public static int CoinsGet()
    {
        return PlayerPrefs.GetInt(keyCoins);
    }

    public static void DistanceSet(int value)
    {
        Add(keyDistance, value);
    }

    public static int DistanceGet()
    {
        return PlayerPrefs.GetInt(keyDistance);
    }
    #endregion

    #region PlayerPrefs
    private static void Add(string key, int value)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + value);
    }
    #endregion
}
