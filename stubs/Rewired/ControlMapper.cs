// Stand-in for Rewired's control remapping screen (Rewired.UI.ControlMapper): opens and closes and says so.
using System;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : UnityEngine.MonoBehaviour
    {
        public bool isOpen { get; private set; }
        public event Action ScreenOpenedEvent;
        public event Action ScreenClosedEvent;

        public void Open() { Open(false); }
        public void Open(bool force)
        {
            if (isOpen && !force) return;
            isOpen = true;
            ScreenOpenedEvent?.Invoke();
        }

        /// <summary>Closes the screen; with <paramref name="save"/> the players' maps are saved to ReInput.userDataStore.</summary>
        public void Close(bool save)
        {
            if (!isOpen) return;
            if (save) ReInput.userDataStore?.Save();
            isOpen = false;
            ScreenClosedEvent?.Invoke();
        }
    }
}
