// Stand-in for the Unity engine (UnityEngine, UI module): the RectTransform's rectangle, from its size, anchors and pivot.
namespace UnityEngine
{
    public partial class RectTransform
    {
        /// <summary>
        /// The rectangle in local space: its size is sizeDelta plus, for stretched anchors, that share of the parent's
        /// rectangle; it sits around the pivot.
        /// </summary>
        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                var spread = anchorMax - anchorMin;
                if ((spread.x != 0f || spread.y != 0f) && parent is RectTransform p)
                {
                    var ps = p.rect.size;
                    size += new Vector2(ps.x * spread.x, ps.y * spread.y);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
