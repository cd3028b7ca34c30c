// Stand-in for TextMeshPro (TMPro): text components over the UI stand-in; they keep their text and style, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196
    }

    [System.Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }
    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = string.Empty;

        public virtual string text { get => m_text; set { m_text = value ?? string.Empty; havePropertiesChanged = true; } }
        public void SetText(string text) { this.text = text; }
        public bool havePropertiesChanged { get; set; }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool richText { get; set; } = true;
        public bool enableWordWrapping { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public float lineSpacing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public Color faceColor { get; set; } = Color.white;
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }

        /// <summary>An estimate from the text: 0.5 em per character of the longest line, 1.2 em per line.</summary>
        public float preferredWidth
        {
            get { float w = 0; foreach (var line in m_text.Split('\n')) w = Mathf.Max(w, line.Length * fontSize * 0.5f); return w; }
        }
        public float preferredHeight => m_text.Split('\n').Length * fontSize * 1.2f;
        public Bounds bounds => new Bounds(transform.position, new Vector3(preferredWidth, preferredHeight, 0f));

        public void ForceMeshUpdate() { havePropertiesChanged = false; }
        public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing = false) { havePropertiesChanged = false; }
        public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }
        public override string ToString() { return name + " (" + GetType().Name + ": \"" + m_text + "\")"; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text (a mesh in Unity).</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
    }
}
