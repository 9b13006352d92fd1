// Stand-in for Realistic Car Controller's RCCUIController: an on-screen driving button whose input rises while it is held.
using UnityEngine;

public class RCCUIController : MonoBehaviour
{
    /// <summary>0..1: rises toward 1 while pressed, falls back to 0 when let go.</summary>
    [System.NonSerialized] public float input;
    /// <summary>Whether the button is held now.</summary>
    [System.NonSerialized] public bool pressing;
    /// <summary>How fast input rises (per second) while pressed.</summary>
    public float sensitivity = 5f;
    /// <summary>How fast input falls (per second) when let go.</summary>
    public float gravity = 5f;

    private void Update()
    {
        input = Mathf.MoveTowards(input, pressing ? 1f : 0f, (pressing ? sensitivity : gravity) * Time.deltaTime);
    }
}
