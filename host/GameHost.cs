// The host: plays the engine's part for the game. It knows the scenes, runs frames and carries out typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Installers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skyless.Host
{
    public class GameHost
    {
        public const string FirstScene = "Title Screen";
        public const float FrameTime = 1f / 30f;
        /// <summary>Game time run after each command, so that what it started shows.</summary>
        public const float SettleTime = 0.5f;

        readonly TextWriter output;

        public bool Quit { get; private set; }

        public GameHost(TextWriter output, string dataFolder)
        {
            this.output = output;
            Debug.Sink = (type, message) => output.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
            Application.persistentDataPath = dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".skyless");
            Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
            // the player's version, as a build's settings give it: the game's configured version
            Application.version = Resources.Load<Configuration>(GameInstaller.ConfigurationPath).GameVersion;
            Application.QuitRequested += () => Quit = true;
            foreach (ControlOption action in Enum.GetValues(typeof(ControlOption)))
                Rewired.ReInput.Feed.DefineAction((int)action, action.ToString());
            Scenes.StartProject();
            Scenes.Register();
        }

        public void Start()
        {
            SceneManager.LoadScene(FirstScene);
            EngineLoop.Run(SettleTime, FrameTime);
        }

        /// <summary>Ends the run: the project context and every scene's objects go, as when the player quits.</summary>
        public void Stop()
        {
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                UnityEngine.Object.DestroyImmediate(root.gameObject);
            SceneManager.Scenes[Scenes.NoScene] = () => { };
            SceneManager.LoadScene(Scenes.NoScene);
            Quit = true;
        }

        /// <summary>Carries out one typed command (see README) and runs the frames that follow it.</summary>
        public void Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "screen": Screen(); return;
                    case "quit": Quit = true; return;
                    case "wait": EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture), FrameTime); return;
                    case "click": Click(arg); break;
                    case "type": Type(arg); break;
                    case "hover": Hover(arg); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                    case "press": Rewired.ReInput.Feed.Press(0, arg); break;
                    case "axis":
                        var parts = arg.Split(' ');
                        Rewired.ReInput.Feed.SetAxis(0, parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
                        break;
                    default: output.WriteLine("unknown command: " + words[0] + " (screen, click, type, hover, key, press, axis, wait, quit)"); return;
                }
                EngineLoop.Run(SettleTime, FrameTime);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                output.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
        }

        /// <summary>Every active object in tree order, root by root.</summary>
        static IEnumerable<GameObject> ActiveObjects()
        {
            var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.hideFlags == HideFlags.None);
            foreach (var root in roots)
                foreach (var go in Walk(root)) yield return go;
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) yield break;
            yield return t.gameObject;
            foreach (Transform child in t)
                foreach (var go in Walk(child)) yield return go;
        }

        static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
            return string.Join("/", names);
        }

        void Screen()
        {
            int shown = 0;
            foreach (var go in ActiveObjects())
            {
                var state = UIStandIn.Describe(go);
                if (state == null) continue;
                output.WriteLine(PathOf(go) + ": " + state);
                shown++;
            }
            if (shown == 0) output.WriteLine("(nothing on screen)");
        }

        /// <summary>The active object that the player means by a name, a path (or its end) or a shown label.</summary>
        static GameObject Find(string what, Func<GameObject, bool> candidate)
        {
            var all = ActiveObjects().Where(candidate).ToList();
            return all.FirstOrDefault(g => PathOf(g) == what)
                   ?? all.FirstOrDefault(g => PathOf(g).EndsWith("/" + what, StringComparison.Ordinal))
                   ?? all.FirstOrDefault(g => string.Equals(g.name, what, StringComparison.OrdinalIgnoreCase))
                   ?? all.FirstOrDefault(g => Label(g).Any(l => string.Equals(l, what, StringComparison.OrdinalIgnoreCase)));
        }

        static IEnumerable<string> Label(GameObject go)
        {
            return go.GetComponentsInChildren<Text>().Select(t => t.text?.Trim())
                .Concat(go.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text?.Trim()))
                .Concat(go.GetComponentsInChildren<Candlelight.UI.HyperText>().Select(t => t.PlainText?.Trim()));
        }

        void Click(string what)
        {
            var target = Find(what, g => g.GetComponent<Selectable>() != null || g.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>() != null);
            if (target == null) { output.WriteLine("nothing to click: " + what); return; }
            output.WriteLine(UIStandIn.Click(target, () => EngineLoop.Frame(FrameTime)) ? "clicked " + PathOf(target) : "not clickable now: " + PathOf(target));
        }

        /// <summary>Moves the pointer (off what it was on) onto the object and keeps it there, as a player does to read a tooltip.</summary>
        void Hover(string what)
        {
            var target = Find(what, g => true);
            if (target == null) { output.WriteLine("nothing to hover: " + what); return; }
            UIStandIn.PointerExit();
            UIStandIn.PointerEnter(target);
            EngineLoop.Run(SettleTime, FrameTime);
            output.WriteLine("hovering " + PathOf(target));
        }

        void Type(string arg)
        {
            // the field's name may hold spaces: take the longest leading words that name a field
            var words = arg.Split(' ');
            for (int n = words.Length - 1; n >= 1; n--)
            {
                var field = Find(string.Join(" ", words.Take(n)), g => g.GetComponent<InputField>() != null);
                if (field == null) continue;
                var text = string.Join(" ", words.Skip(n));
                output.WriteLine(UIStandIn.Type(field, text) ? "typed into " + PathOf(field) : "not editable now: " + PathOf(field));
                return;
            }
            output.WriteLine("no input field: " + arg);
        }
    }
}
