// Stand-in for DOTween's shortcut extension methods (DG.Tweening): the component tweens the game calls, each targeting
// its component (DOTween.Kill(component) stops them; a destroyed component ends them).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Writes <paramref name="endValue"/> over the current text, character by character.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            endValue = endValue ?? string.Empty;
            return new TweenerCore<string>(() => target.text ?? string.Empty, x => target.text = x, endValue, duration, WriteOver).SetTarget(target);
        }

        static string WriteOver(string start, string end, float k)
        {
            int n = Math.Max(0, Math.Min(end.Length, (int)Math.Round(end.Length * k)));
            return end.Substring(0, n) + (start.Length > n ? start.Substring(n) : string.Empty);
        }
    }
}
