// Stand-in for the Unity engine (UnityEngine.UI): graphics keep their colour, sprite and text; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color colorValue = Color.white;

        /// <summary>
        /// Only stores the colour; Unity's setter also marks the graphic's vertices dirty so it is
        /// redrawn, which nothing does here.
        /// </summary>
        public virtual Color color { get => colorValue; set => colorValue = value; }
        public RectTransform rectTransform => (RectTransform)transform;
        public CanvasRenderer canvasRenderer
        {
            get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
        public override string ToString() { return name + " (Text: \"" + m_Text + "\")"; }
    }
}
