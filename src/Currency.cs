/*
 * Keeps coin, cash and experience totals in PlayerPrefs and animates the menu's displays when they
 * change. Add and Subtract update the stored value first, then, if the menu UI exists, animate
 * from the previous total to the new one. Buy checks the balance, runs the caller's action and
 * then deducts the price, or opens the market when funds are short. Level and ExtraExp derive
 * progress from experience and CORE.ExpLimit.
 */
using UnityEngine;

public class Currency
{
    #region Const
    private const string keyCoins = "coins";
    private const string keyCash = "cash";
    private const string keyExp = "exp";
    #endregion

    #region Service

    public static int Get(CURRENCY type)
    {
        switch(type)
        {
            case CURRENCY.COINS:
                return ParameterCoins;
            case CURRENCY.CASH:
                return ParameterCash;
            default:
                // Any type other than COINS or CASH, including EXP, reads experience.
                return ParameterExp;
        }
    }

    public static void Add(Points c)
    {
        switch (c.currency)
        {
            case CURRENCY.COINS:
                // Example: 100 coins plus 50 stores 150 and animates the label from 100 to 150.
                // Without the menu, the value is still saved.
                ParameterCoins += c.value;

                if(UI_MENU.main)
                {
                    CLASSES.LoadIntRange(UI_MENU.main.txtCoins, ParameterCoins - c.value, ParameterCoins, 0.3f, 0.01f, "###,###,##0");
                }
                break;
            case CURRENCY.CASH:
                ParameterCash += c.value;

                if (UI_MENU.main)
                {
                    CLASSES.LoadIntRange(UI_MENU.main.txtCash, ParameterCash - c.value, ParameterCash, 0.3f, 0.01f, "###,###,##0");
                }
                break;
            case CURRENCY.EXP:
                ParameterExp += c.value;

                if (UI_MENU.main)
                {
                    CLASSES.LoadIntRange(UI_MENU.main.barExp, ParameterExp - c.value, ParameterExp, 0.3f, 0.01f, "### ### ##0");
                }
                break;
        }
    }

    public static void Subtract(Points c)
    {
        switch (c.currency)
        {
            case CURRENCY.COINS:
                // No floor check here, so the stored total can go below 0. Buy is the path that
                // checks the balance first.
                ParameterCoins -= c.value;

                if (UI_MENU.main)
                {
                    CLASSES.LoadIntRange(UI_MENU.main.txtCoins, ParameterCoins + c.value, ParameterCoins, 0.3f, 0.01f, "###,###,##0");
                }
                break;
            case CURRENCY.CASH:
                ParameterCash -= c.value;

                if (UI_MENU.main)
                {
                    CLASSES.LoadIntRange(UI_MENU.main.txtCash, ParameterCash + c.value, ParameterCash, 0.3f, 0.01f, "###,###,##0");
                }
                break;
            case CURRENCY.EXP:
                ParameterExp -= c.value;

                if (UI_MENU.main)
                {
                    CLASSES.LoadIntRange(UI_MENU.main.barExp, ParameterExp + c.value, ParameterExp, 0.3f, 0.01f, "### ### ##0");
                }
                break;
        }
        return;
    }

    public static void Buy(Points c, UnityEngine.Events.UnityAction successAction)
    {
        // Example: a price of 200 coins with 150 held opens the market and deducts nothing. With
        // 250 held, the action runs, then 200 is subtracted, leaving 50.
        if(Currency.Get(c.currency) >= c.value)
        {
            successAction();
            Currency.Subtract(c);
        }
        else
        {
            UI_MARKET.main.Open();
        }
    }

    #endregion

    #region PlayerPrefs
    private static int ParameterCoins
    {
        get
        {
            return PlayerPrefs.GetInt(keyCoins);
        }
        set
        {
            PlayerPrefs.SetInt(keyCoins, value);
        }
    }

    private static int ParameterCash
    {
        get
        {
            return PlayerPrefs.GetInt(keyCash);
        }
        set
        {
            PlayerPrefs.SetInt(keyCash, value);
        }
    }

    private static int ParameterExp
    {
        get
        {
            return PlayerPrefs.GetInt(keyExp);
        }
        set
        {
            PlayerPrefs.SetInt(keyExp, value);
        }
    }
    #endregion

    #region Calculations
    public static int Level
    {
        get
        {
            // Integer division: 2350 exp with ExpLimit 1000 gives level 2, and ExtraExp then gives
            // 350, the progress toward level 3.
            return Get(CURRENCY.EXP) / CORE.ExpLimit;
        }
    }

    public static int ExtraExp
    {
        get
        {
            return Get(CURRENCY.EXP) - Level * CORE.ExpLimit;
        }
    }
    #endregion
}
