/*
 * Counts numbers up or down on a text element or bar over time, and picks number formats for large
 * values. The static entry points run the counting coroutine on the singleton and do nothing while
 * it is missing. The coroutine splits the difference into steps, writes each intermediate value to
 * whichever of the three supported output types it receives, and waits between steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


#pragma warning disable 0618

using Random = UnityEngine.Random;

public class CLASSES : MonoBehaviour
{
    string empty = string.Empty;


#region Singleton
    private static CLASSES _main = null;
    public static CLASSES main => _main;
   
    void Awake()
    {        
        if (!_main)
        {
            _main = this;
        }
        else Destroy(this);
    }
#endregion

    /// <summary>
    /// Counts from 0 up or down to score.
    /// </summary>
    public static void LoadIntValue(object output, int score, float fullDuration, 
       float partDuration, string format = null)
    {
        if (!main)
            return;

        main.StartCoroutine(
            main.LoadIntRangeCoroutine(output, 0, score, fullDuration, partDuration, format));
    }

    public static void LoadIntRange(object output, int scoreFrom, int scoreTo, float fullDuration,
     float partDuration, string format = null)
    {
        if (!main)
            return;

        main.StartCoroutine(
            main.LoadIntRangeCoroutine(output, scoreFrom, scoreTo, fullDuration, partDuration, format));
    }

    IEnumerator LoadIntRangeCoroutine(object output, int scoreFrom, int scoreTo, float fullDuration,
     float partDuration, string format = null)
    {
        if (output != null)
        {
            int score = scoreTo - scoreFrom;
            if (score == 0)
            {
                if (output.GetType() == typeof(TextMeshProUGUI))
                    (output as TextMeshProUGUI).text = scoreTo.ToString(format);
                else if (output.GetType() == typeof(Text))
                    (output as Text).text = scoreTo.ToString(format);
                else if (output.GetType() == typeof(UIUnitFrame_Bar))
                    (output as UIUnitFrame_Bar).value = scoreTo;

                yield return null;
            }

            // Step size is the difference divided by the part count fullDuration/partDuration,
            // with at least one part. For example, 0 to 100 with 2 and 0.5 gives 4 parts of 25,
            // showing 25, 50, 75 and 100. When the division rounds to 0, as with a difference of 3
            // over 4 parts, it steps by 1 toward the target.
            int part = score / Mathf.Max(1, (int)(fullDuration / partDuration));

            int result = 0;

            while (Mathf.Abs(result) < Mathf.Abs(score))
            {
                result += part == 0 ? (score > 0 ? 1 : -1) : part;
                // Overshoot is clamped to the target, e.g. 10 over 3 parts steps by 3 and shows 3,
                // 6, 9, 10.
                if (Mathf.Abs(result) > Mathf.Abs(score))
                    result = score;
                    
                if (output.GetType() == typeof(TextMeshProUGUI))
                    (output as TextMeshProUGUI).text = (scoreFrom + result).ToString(format);
                else if (output.GetType() == typeof(Text))
                    (output as Text).text = (scoreFrom + result).ToString(format);
                else if (output.GetType() == typeof(UIUnitFrame_Bar))
                    (output as UIUnitFrame_Bar).value = scoreFrom + result;

                // The delay scales with fixedDeltaTime times 60, so at the default 0.02 fixed step
                // each wait is 1.2 times partDuration.
                yield return new WaitForSeconds((partDuration) * Time.fixedDeltaTime * 60f);
            }
        }
    }

    /// <summary>
    /// In .NET custom formats each comma before the point divides by 1000, so 2500 with 0,.##K
    /// gives 2.5K. Values up to 999 use 0.# with one decimal.
    /// </summary>
    public static string GetFormat(float value)
    {
        if (Mathf.Abs(value) > 999 && Mathf.Abs(value) < 1000000)
        {
            return "0,.##K";
        }
        else if (Mathf.Abs(value) > 999999 && Mathf.Abs(value) < 1000000000)
        {
            return "0,,.##M";
        }
        else if (Mathf.Abs(value) > 1000000000)
        {
            return "0,,,.##B";
        }
        else return "0.#";
    }
}
