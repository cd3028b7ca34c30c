using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    /// <summary>
    /// A scroll arrow: each press moves the target scrollbar one step, clamped to its ends.
    /// </summary>
    public class ScrollbarIncrementer : MonoBehaviour
    {
        public Scrollbar Target;
        public float Step = 0.1f;

        public void Increment()
        {
            Target.value = Mathf.Clamp01(Target.value + Step);
        }

        public void Decrement()
        {
            Target.value = Mathf.Clamp01(Target.value - Step);
        }
    }
}
