using System;
using DG.Tweening;
using UnityEngine.UI;

namespace Assets.Scripts.Syswow.Extensions
{
    /// <summary>
    /// Shows numbers in UI texts, at once or counting up.
    /// </summary>
    public static class TextExtensions
    {
        public static void SetText(this Text text, int value)
        {
            text.text = value.ToString();
        }

        /// <summary>
        /// Counts the shown number from "from" to "to" at "pace" units a second, then calls
        /// onComplete.
        /// </summary>
        public static void SetText(this Text text, int from, int to, float pace, Action onComplete)
        {
            text.SetText(from);
            var duration = pace > 0 ? Math.Abs(to - from) / pace : 0f;
            DOVirtual.Float(from, to, duration, value => text.SetText((int)value))
                .OnComplete(() =>
                {
                    text.SetText(to);
                    if (onComplete != null) onComplete();
                });
        }
    }
}
