/*
 * Inspector-set price paired with a level value, exposed through read-only properties; nothing
 * here assigns either field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PointsCar
{
    [SerializeField]
    private Points currency;
    [SerializeField]
    private int level;

    public Points Currency
    {
        get
        {
            return this.currency;
        }
    }

    public int Level
    {
        get
        {
            return this.level;
        }
    }
}
