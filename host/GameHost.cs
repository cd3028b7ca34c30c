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
            // no folder given: the engine's own default ($SKYLESS_DATA, else ~/.skyless)
            Application.persistentDataPath = dataFolder ?? Application.persistentDataPath;
            Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
            // the player's version, as a build's settings give it: the game's configured version
            Application.version = Resources.Load<Configuration>(GameInstaller.ConfigurationPath).GameVersion;
            Application.QuitRequested += () => Quit = true;
            foreach (ControlOption action in Enum.GetValues(typeof(ControlOption)))
                Rewired.ReInput.Feed.DefineAction((int)action, action.ToString());
            Scenes.StartProject();
            Scenes.Register();
        }

        /// <summary>
        /// Loads the first scene; or, playing the editor's part (Application.isEditor), the named world scene opened on
        /// its own.
        /// </summary>
        public void Start(string scene = null)
        {
            if (scene != null && !Scenes.OpenOnItsOwn(scene))
            {
                output.WriteLine("no world scene named " + scene);
                Quit = true;
                return;
            }
            Application.isEditor = scene != null;
            SceneManager.LoadScene(scene ?? FirstScene);
            EngineLoop.Run(SettleTime, FrameTime);
        }

        /// <summary>Ends the run: the project context and every scene's objects go, and the input held, as when the player quits.</summary>
        public void Stop()
        {
            Rewired.ReInput.Feed.Reset();
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                UnityEngine.Object.DestroyImmediate(root.gameObject);
            SceneManager.Scenes[Scenes.NoScene] = () => { };
            SceneManager.LoadScene(Scenes.NoScene);
            Application.isEditor = false;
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
                    case "set": Set(arg); break;
                    case "hover": Hover(arg); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                    case "press": Rewired.ReInput.Feed.Press(0, arg); break;
                    case "axis":
                        var parts = arg.Split(' ');
                        Rewired.ReInput.Feed.SetAxis(0, parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
                        break;
                    default: output.WriteLine("unknown command: " + words[0] + " (screen, click, type, set, hover, key, press, axis, wait, quit)"); return;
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

        /// <summary>
        /// The active object that the player means by a name, a path (or its end) or a shown label; "#n" at the end
        /// names the n-th of the objects so meant, in tree order.
        /// </summary>
        static GameObject Find(string what, Func<GameObject, bool> candidate)
        {
            int n = 1, hash = what.LastIndexOf('#');
            if (hash > 0 && int.TryParse(what.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out var nth) && nth > 0)
            {
                n = nth;
                what = what.Substring(0, hash);
            }
            var all = ActiveObjects().Where(candidate).ToList();
            var meant = new Func<GameObject, bool>[]
            {
                g => PathOf(g) == what,
                g => PathOf(g).EndsWith("/" + what, StringComparison.Ordinal),
                g => string.Equals(g.name, what, StringComparison.OrdinalIgnoreCase),
                g => Label(g).Any(l => string.Equals(l, what, StringComparison.OrdinalIgnoreCase)),
            };
            var matches = meant.Select(m => all.Where(m).ToList()).FirstOrDefault(m => m.Count > 0);
            return matches?.ElementAtOrDefault(n - 1);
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
            // no text after the field's name: the field is emptied
            var words = arg.Split(' ');
            for (int n = words.Length; n >= 1 && arg.Length > 0; n--)
            {
                var field = Find(string.Join(" ", words.Take(n)), g => g.GetComponent<InputField>() != null);
                if (field == null) continue;
                var text = string.Join(" ", words.Skip(n));
                output.WriteLine(UIStandIn.Type(field, text) ? "typed into " + PathOf(field) : "not editable now: " + PathOf(field));
                return;
            }
            output.WriteLine("no input field: " + arg);
        }

        /// <summary>Moves a slider to a value, or picks a dropdown's item by its text or number; its onValueChanged fires as at a player's change.</summary>
        void Set(string arg)
        {
            var words = arg.Split(' ');
            for (int n = words.Length - 1; n >= 1; n--)
            {
                var control = Find(string.Join(" ", words.Take(n)), g => g.GetComponent<Slider>() != null || g.GetComponent<Dropdown>() != null);
                if (control == null) continue;
                var value = string.Join(" ", words.Skip(n));
                var slider = control.GetComponent<Slider>();
                var dropdown = control.GetComponent<Dropdown>();
                var selectable = slider != null ? (Selectable)slider : dropdown;
                if (!selectable.IsActive() || !selectable.IsInteractable()) { output.WriteLine("not changeable now: " + PathOf(control)); return; }
                if (slider != null)
                    slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                else
                {
                    var item = dropdown.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
                    dropdown.value = item >= 0 ? item : int.Parse(value, CultureInfo.InvariantCulture);
                }
                output.WriteLine("set " + PathOf(control) + ": " + UIStandIn.Describe(control));
                return;
            }
            output.WriteLine("no slider or dropdown: " + arg);
        }
    }
}
