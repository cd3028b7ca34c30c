using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    /// <summary>
    /// Lights the Glow image while the event system's selection is on the view this behaviour
    /// belongs to (its parent, or itself at the root), so gamepad focus can be seen.
    /// </summary>
    public class SelectedObjGlowBehaviour : MonoBehaviour
    {
        public Image Glow;
        public Color GlowColour = new Color(1f, 0.85f, 0.5f, 1f);
        public Color RequirementsGlowColour = new Color(0.55f, 0.8f, 1f, 1f);

        private bool _initialised;
        private bool _isGlowing;

        /// <summary>
        /// hasRequirements picks the second colour, which marks a choice with requirements (or an
        /// item marked for jettison).
        /// </summary>
        public void Init(bool hasRequirements)
        {
            var colour = hasRequirements ? RequirementsGlowColour : GlowColour;
            colour.a = 0f;
            Glow.color = colour;
            _isGlowing = false;
            _initialised = true;
        }

        private void Update()
        {
            if (!_initialised || Glow == null)
                return;

            bool selected = IsOwnerSelected();
            if (selected == _isGlowing)
                return;

            _isGlowing = selected;
            var colour = Glow.color;
            colour.a = selected ? 1f : 0f;
            Glow.color = colour;
        }

        private bool IsOwnerSelected()
        {
            if (EventSystem.current == null)
                return false;
            var selected = EventSystem.current.currentSelectedGameObject;
            if (selected == null)
                return false;
            var owner = transform.parent != null ? transform.parent : transform;
            return selected.transform.IsChildOf(owner);
        }
    }
}
