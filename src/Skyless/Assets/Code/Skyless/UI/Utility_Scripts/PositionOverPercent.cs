/*
 * Slides a RectTransform between the Start and End anchored positions according to Percent, every
 * frame and also in the editor through ExecuteInEditMode. SetValue tweens Percent over 0.2 seconds
 * with DOTween, while SetInitialValue jumps straight to the value. For example, Start (0,0), End
 * (100,0) and Percent 0.25 place it at (25,0).
 */
#region

using DG.Tweening;
using UnityEngine;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    [ExecuteInEditMode]
    public class PositionOverPercent : MonoBehaviour
    {
        [Range(0f, 1f)]
        public float Percent = 1.0f;

        public Vector2 Start;
        
        public Vector2 End;
        
        public RectTransform T;

        private void Awake()
        {
            // Falls back to this object's own RectTransform when none was assigned.
            if (T == null)
                T = GetComponent<RectTransform>();
        }

        private void Update()
        {
            // Vector2.Lerp clamps Percent to 0–1, so out-of-range values pin the transform at
            // Start or End.
            var pos = Vector2.Lerp(Start,End,Percent);
            T.anchoredPosition = pos;
        }

        public void SetInitialValue(float amount)
        {
            Percent = amount;
        }

        public void SetValue(float newFillAmount)
        {
            // Animates from the current Percent, so a new call mid-tween starts from wherever the
            // earlier tween had reached.
            DOTween.To(() => Percent, (x) => Percent = x, newFillAmount, 0.2f);
        }
    }
}
