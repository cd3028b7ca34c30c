// Stand-in for the Unity engine (UnityEngine.UI): layout groups and the canvas scaler keep their settings; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    /// <summary>Keeps the scale settings; the scale factor is applied to the canvas on the same object, if any.</summary>
    public class CanvasScaler : UIBehaviour
    {
        float scale = 1f;
        public float scaleFactor
        {
            get => scale;
            set
            {
                scale = Mathf.Max(0.01f, value);
                var canvas = GetComponent<Canvas>();
                if (canvas != null) canvas.scaleFactor = scale;
            }
        }
    }
}
