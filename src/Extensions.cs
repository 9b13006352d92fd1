using UnityEngine;

namespace CoreLibrary
{
    public static class Extensions
    {
        /// <summary>
        /// Counts the text or bar from 0 up to score, through CLASSES.LoadIntValue.
        /// </summary>
        public static void LoadIntValue(this Component output, int score, float fullDuration, float partDuration, string format = null)
        {
            CLASSES.LoadIntValue(output, score, fullDuration, partDuration, format);
        }
    }
}
