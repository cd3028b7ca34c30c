// Stand-in for the Unity engine (UnityEngine.UI): what the player's pointer and keyboard would do, for the host and tests,
// and a one-line reading of a UI object's state.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UIStandIn
    {
        static GameObject hovered;

        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        /// <summary>Moves the pointer onto the object: pointer exit on the previous one, pointer enter up the parents of this one.</summary>
        public static void PointerEnter(GameObject go)
        {
            var es = EventSystem.current;
            if (hovered == go && go != null) return;
            var data = new PointerEventData(es);
            for (var t = hovered != null ? hovered.transform : null; t != null; t = t.parent)
                if (go == null || !go.transform.IsChildOf(t.transform)) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            var old = hovered;
            hovered = go;
            if (go == null || !Reachable(go)) return;
            data.pointerEnter = go;
            for (var t = go.transform; t != null; t = t.parent)
                if (old == null || !old.transform.IsChildOf(t)) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }

        public static void PointerExit() { PointerEnter(null); }

        /// <summary>
        /// A left click on the object, as the pointer input module sends it: enter, down (which selects a selectable), up, click.
        /// Returns false if the object is inactive, behind a canvas group that blocks no rays, has no click handler, or its
        /// selectable (button, toggle...) is not interactable. <paramref name="whileHeld"/> runs between down and up, as a
        /// player's click spans frames (the host runs a frame there).
        /// </summary>
        public static bool Click(GameObject go, System.Action whileHeld = null)
        {
            if (!Reachable(go)) return false;
            var clickTarget = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (clickTarget == null) return false;
            var selectable = clickTarget.GetComponent<Selectable>();
            if (selectable != null && (!selectable.IsActive() || !selectable.IsInteractable())) return false;

            PointerEnter(go);
            var es = EventSystem.current;
            var data = new PointerEventData(es)
            {
                button = PointerEventData.InputButton.Left, eligibleForClick = true, clickCount = 1, clickTime = Time.unscaledTime, pointerEnter = go
            };
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            var down = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = down ?? clickTarget;
            whileHeld?.Invoke();
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(clickTarget, data, ExecuteEvents.pointerClickHandler);
            return true;
        }

        public static void Select(GameObject go) { EventSystem.current.SetSelectedGameObject(go); }

        /// <summary>
        /// Types into the input field on the object: selects it, sets the text (firing onValueChanged)
        /// and ends the edit (firing onEndEdit). False if there is no field, or it is inactive, not interactable or read-only.
        /// </summary>
        public static bool Type(GameObject go, string text)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var field = go.GetComponent<InputField>();
            if (field == null || !field.IsActive() || !field.IsInteractable() || field.readOnly) return false;
            Select(go);
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
            return true;
        }

        /// <summary>
        /// The UI state of an object in one line, or null if it has no UI text or control: its text (HyperText without markup, with its
        /// link names; Text, TextMeshPro), and each control with its state. Skips inactive and disabled components.
        /// </summary>
        public static string Describe(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return null;
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Behaviour>())
            {
                if (!c.enabled) continue;
                string s = DescribeComponent(c);
                if (s != null) parts.Add(s);
            }
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }

        static string Quote(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }
        static string Off(Selectable s) { return s.IsInteractable() ? "" : ", disabled"; }

        static string DescribeComponent(Behaviour c)
        {
            switch (c)
            {
                case Candlelight.UI.HyperText h:
                    var links = h.GetLinks();
                    return "text " + Quote(h.PlainText) + (links.Count == 0 ? "" : " links: " + string.Join(", ", links.Select(l => l.Name)));
                case Text t: return "text " + Quote(t.text);
                case Image i when i.sprite != null: return "[image " + i.sprite.name + "]";
                case TMPro.TMP_Text t: return "text " + Quote(t.text);
                case Button b: return "[button" + Off(b) + "]";
                case Toggle t: return "[toggle " + (t.isOn ? "on" : "off") + Off(t) + "]";
                case Slider s: return "[slider " + s.value + " in " + s.minValue + ".." + s.maxValue + Off(s) + "]";
                case Scrollbar s: return "[scrollbar " + s.value + Off(s) + "]";
                case InputField f: return "[input " + Quote(f.text) + Off(f) + "]";
                case Dropdown d:
                    return "[dropdown " + d.value + " of " + string.Join("|", d.options.Select(o => o.text)) + Off(d) + "]";
                default: return null;
            }
        }
    }
}
