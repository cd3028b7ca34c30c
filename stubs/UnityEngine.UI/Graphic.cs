// Stand-in for the Unity engine (UnityEngine.UI): graphics keep their colour, sprite and text; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color colorValue = Color.white;

        public virtual Color color { get => colorValue; set => colorValue = value; }
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer
        {
            get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
        }

        /// <summary>Fades the renderer's alpha (not <see cref="color"/>) over the duration, with frame time.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var r = canvasRenderer;
            float from = r.GetAlpha();
            Fade.Run(this, duration, ignoreTimeScale, t => r.SetAlpha(Mathf.Lerp(from, alpha, t)));
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var r = canvasRenderer;
            var from = r.GetColor();
            var to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            Fade.Run(this, duration, ignoreTimeScale, t => r.SetColor(Color.Lerp(from, to, t)));
        }
    }

    /// <summary>Runs a 0..1 step function over a duration on the engine's frame loop (one per graphic).</summary>
    internal static class Fade
    {
        static readonly System.Collections.Generic.Dictionary<Graphic, Action<float>> running = new System.Collections.Generic.Dictionary<Graphic, Action<float>>();

        internal static void Run(Graphic g, float duration, bool unscaled, Action<float> step)
        {
            Stop(g);
            if (duration <= 0f) { step(1f); return; }
            float elapsed = 0f;
            Action<float> tick = null;
            tick = dt =>
            {
                if (g == null) { Stop(g); return; }
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                step(Mathf.Clamp01(elapsed / duration));
                if (elapsed >= duration) Stop(g);
            };
            running[g] = tick;
            EngineLoop.OnUpdate += tick;
        }

        static void Stop(Graphic g)
        {
            if (running.TryGetValue(g, out var tick)) { EngineLoop.OnUpdate -= tick; running.Remove(g); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        float fill = 1f;
        Sprite overrideSpriteValue;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overrideSpriteValue != null ? overrideSpriteValue : sprite; set => overrideSpriteValue = value; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override Texture mainTexture => texture;
    }

    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        /// <summary>An estimate from the text: half the font size per character of the longest line.</summary>
        public virtual float preferredWidth
        {
            get { float w = 0; foreach (var line in m_Text.Split('\n')) w = Mathf.Max(w, line.Length * fontSize * 0.5f); return w; }
        }
        public virtual float preferredHeight => (m_Text.Split('\n').Length) * fontSize * lineSpacing * 1.2f;
        public override string ToString() { return name + " (Text: \"" + m_Text + "\")"; }
    }
}
