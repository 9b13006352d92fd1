/*
 * Holds one player's end-of-match result, copied from an InfoPlayer when built, and derives score
 * and rewards from damage and kills. Position, boost and bonus are set afterwards by the caller.
 * Cash, Coins and Expirience are 0 unless Game.Settings.Currency is on.
 */
using UnityEngine;

public class Standings
{
    public Standings(InfoPlayer value)
    {
        ID = value.listID;
        Name = value.name;
        Kills = value.Kills;
        Damage = value.damage;
    }

    public int ID { get; private set; }
    public string Name { get; private set; }
    public int Position { get; private set; }
    public int Scores
    {
        get
        {
            // For example, 300 damage and 2 kills give 150 + 300 = 450.
            return Damage / 2 + Kills * 150;
        }
    }
    public int Kills { get; private set; }
    public int Damage { get; private set; }
    public int CashTotal
    {
        get
        {
            return Cash + CashBoost + CashBonus;
        }
    }
    public int Cash
    {
        get
        {
            return (Game.Settings.Currency) ? Scores : 0;
        }
    }
    public int Coins
    {
        get
        {
            // Position 1 gives 3 coins, 2 gives 2, 3 gives 1, and 4 or lower gives 0.
            return (Game.Settings.Currency) ? Mathf.Clamp(4 - Position, 0, 3) : 0;
        }
    }
    public int Expirience
    {
        get
        {
            return (Game.Settings.Currency) ? Scores / 6 : 0;
        }
    }
    public float Boost { get; private set; }
    /// <summary>
    /// Rounded up, so Cash 451 with Boost 0.5 gives 226.
    /// </summary>
    public int CashBoost { get { return Mathf.CeilToInt(Cash * Boost); } }
    public int CashBonus { get; private set; }

    public void SetPosition(int value) { Position = value; }
    public void SetBoost(float value) { Boost = value; }
    public void SetBonus(int value) { CashBonus = value; }
}
