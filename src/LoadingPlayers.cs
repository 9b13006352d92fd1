using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many players are in: one slot for each place of the mode, coloured by whether its
/// player is ready, only present, or missing, and the count as "ready / roomMax".
/// </summary>
public class LoadingPlayers : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI txtPlayers;
    [SerializeField]
    private List<Image> slots = new List<Image>();
    [SerializeField]
    private Color colorReady = Color.green;
    [SerializeField]
    private Color colorPresent = Color.white;
    [SerializeField]
    private Color colorEmpty = Color.gray;

    /// <summary>
    /// For example 1, 3, 4: one of three players loaded in a room for four. All zero clears it.
    /// </summary>
    public void SetPlayersLoaded(int ready, int roomMax, int modeMax)
    {
        txtPlayers.text = modeMax > 0 ? ready + " / " + roomMax : string.Empty;

        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].gameObject.SetActive(i < modeMax);
            slots[i].color = i < ready ? colorReady : (i < roomMax ? colorPresent : colorEmpty);
        }
    }
}
