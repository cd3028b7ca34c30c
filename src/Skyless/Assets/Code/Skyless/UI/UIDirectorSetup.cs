using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI
{
    /// <summary>
    /// Gives a UI director what its scene would have wired in and the engine's blank references do not: the
    /// canvases it scales, the text styles it sizes (from Resources/UI/Styles) and its selection sounds.
    /// </summary>
    public static class UIDirectorSetup
    {
        public const string StylesPath = "UI/Styles/";
        public const string SelectSoundPath = "Audio/UI/Select";

        /// <summary>
        /// A new director on its own root object; the scene context injects it with the rest of its scene.
        /// </summary>
        public static UIDirector Create()
        {
            var go = new GameObject("UI Director");
            go.AddComponent<Canvas>();
            var director = go.AddComponent<UIDirector>();
            Prepare(director);
            return director;
        }

        public static void Prepare(UIDirector director)
        {
            director.Trans = director.transform;
            if (director.Canvases == null || director.Canvases.Length == 0)
            {
                var scaler = director.GetComponent<CanvasScaler>();
                if (scaler == null)
                {
                    scaler = director.gameObject.AddComponent<CanvasScaler>();
                }
                director.Canvases = new[] { scaler };
            }
            director.Default = director.Default ? director.Default : LoadStyle("Default");
            director.Header1 = director.Header1 ? director.Header1 : LoadStyle("Header1");
            director.Header2 = director.Header2 ? director.Header2 : LoadStyle("Header2");
            director.Small = director.Small ? director.Small : LoadStyle("Small");
            if (director.SelectSounds == null || director.SelectSounds.Length == 0)
            {
                director.SelectSounds = new[] { Resources.Load<AudioClip>(SelectSoundPath) };
            }
        }

        private static HyperTextStyles LoadStyle(string name)
        {
            var style = Resources.Load<HyperTextStyles>(StylesPath + name);
            if (style == null)
            {
                Debug.LogError("UI text style missing: Resources/" + StylesPath + name);
                style = ScriptableObject.CreateInstance<HyperTextStyles>();
                style.name = name;
            }
            return style;
        }
    }
}
