// Stand-in for the Unity engine: the UI layout transform (sizes kept, nothing is laid out or drawn).
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Stored independently here; in Unity these offsets are derived from anchoredPosition,
        /// sizeDelta and the anchors.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        internal override void CopyExtraTo(Transform t)
        {
            if (!(t is RectTransform r)) return;
            r.anchoredPosition = anchoredPosition; r.sizeDelta = sizeDelta; r.anchorMin = anchorMin;
            r.anchorMax = anchorMax; r.pivot = pivot; r.offsetMin = offsetMin; r.offsetMax = offsetMax;
        }
    }
}
