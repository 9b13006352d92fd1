/*
 * Component that carries a PlayerData value on a game object.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInfo : MonoBehaviour
{
    [SerializeField] public PlayerData data;
}
