/*
 * Pairs a currency type with an integer amount, serializable for Inspector use.
 */
using UnityEngine;

[System.Serializable]
public class Points
{
    public CURRENCY currency;
    public int value;
    
    public Points(CURRENCY _currency, int _value)
    {
        currency = _currency;
        value = _value;
    }
}
