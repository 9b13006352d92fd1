/// <summary>
/// The player's balances. Experience is kept like money but only counts toward the level.
/// </summary>
public enum CURRENCY { COINS, CASH, EXP }
