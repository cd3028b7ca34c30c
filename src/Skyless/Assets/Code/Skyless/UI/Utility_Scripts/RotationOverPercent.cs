/*
 * Rotates a RectTransform about Z in step with Percent: every frame, in the editor as well, Update
 * lerps from Start to End, so Start 0, End 180 and Percent 0.5 give 90 degrees. SetValue eases
 * Percent to a new value over 0.2 seconds through DOTween.
 */
using DG.Tweening;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    [ExecuteInEditMode]
    public class RotationOverPercent : MonoBehaviour
    {
        public float Start;
        public float End;

        [Range(0, 1f)]
        public float Percent = 1f;

        public RectTransform T;

        private float _percent { get { return Percent; } }

        void Awake()
        {
            // Falls back to this object's own RectTransform when none is assigned.
            if (T == null) { T = GetComponent<RectTransform>(); }
        }

        private void Update()
        {
            var value = Mathf.Lerp(Start, End, Percent);

            T.localEulerAngles = new Vector3(0, 0, value);
        }

        public void SetInitialValue(float amount)
        {
            Percent = amount;
        }

        public void SetValue(float newFillAmount)
        {
            DOTween.To(() => Percent, x => Percent = x, newFillAmount, 0.2f);
        }
    }
}
