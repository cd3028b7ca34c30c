// Stand-in for TextMeshPro (TMPro): text components over the UI stand-in; they keep their text and style, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = string.Empty;

        public virtual string text { get => m_text; set { m_text = value ?? string.Empty; havePropertiesChanged = true; } }
        public bool havePropertiesChanged { get; set; }
        public float fontSize { get; set; } = 36f;
        public Color faceColor { get; set; } = Color.white;

        /// <summary>An estimate from the text: 0.5 em per character of the longest line, 1.2 em per line.</summary>
        public float preferredWidth
        {
            get { float w = 0; foreach (var line in m_text.Split('\n')) w = Mathf.Max(w, line.Length * fontSize * 0.5f); return w; }
        }
        public float preferredHeight => m_text.Split('\n').Length * fontSize * 1.2f;
        public Bounds bounds => new Bounds(transform.position, new Vector3(preferredWidth, preferredHeight, 0f));

        public void ForceMeshUpdate() { havePropertiesChanged = false; }
        public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing = false) { havePropertiesChanged = false; }
        public override string ToString() { return name + " (" + GetType().Name + ": \"" + m_text + "\")"; }
    }

    /// <summary>The world-space text (a mesh in Unity).</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
