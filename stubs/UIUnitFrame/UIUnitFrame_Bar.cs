// Stand-in for the UI Unit Frame asset's UIUnitFrame_Bar: a bar showing an int value out of maxValue.
using UnityEngine;

public class UIUnitFrame_Bar : MonoBehaviour
{
    [SerializeField] private int m_Value;
    [SerializeField] private int m_MaxValue = 100;

    /// <summary>
    /// Kept as set, even past maxValue; a drawn bar would fill value / maxValue of its length,
    /// clamped to 0..1.
    /// </summary>
    public int value
    {
        get { return m_Value; }
        set { m_Value = value; }
    }

    public int maxValue
    {
        get { return m_MaxValue; }
        set { m_MaxValue = value; }
    }
}
