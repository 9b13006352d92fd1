using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the root of each arena prefab: its name, shown at the start of the match, and the start
/// positions, one for each car (GameInit places car i at positions[i]).
/// </summary>
public class ArenaManager : MonoBehaviour
{
    [SerializeField] private string arenaName;
    public List<Transform> positions = new List<Transform>();

    public string ArenaName
    {
        get
        {
            return arenaName;
        }
    }
}
