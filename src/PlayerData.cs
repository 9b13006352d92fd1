using System;
using UnityEngine;

/// <summary>
/// Everything the match keeps about one car: who drives it and how it looks. Lives on the car
/// prefab through PlayerInfo, so every instance gets its own copy.
/// </summary>
[Serializable]
public class PlayerData
{
    public InfoPlayer player = new InfoPlayer();
    public InfoVehicle vehicle = new InfoVehicle();
}
