/*
 * Holds a list of GameObjects set in the inspector for other scripts to read, and has no behaviour
 * of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelsList : MonoBehaviour
{
    public List<GameObject> content;
}
