// Stand-in for the Unity engine (UnityEngine, UI module): canvas, canvas group and renderer state. Nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public static event WillRenderCanvases willRenderCanvases;
        public delegate void WillRenderCanvases();
        /// <summary>Layout is not computed, so this only tells the listeners that canvases are about to render.</summary>
        public static void ForceUpdateCanvases() { willRenderCanvases?.Invoke(); }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>Whether the groups on this object and its parents (up to one that ignores its parents) allow interaction.</summary>
        internal static bool AllowsInteraction(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        float alphaValue = 1f;
        public void SetAlpha(float alpha) { alphaValue = alpha; }
    }
}
