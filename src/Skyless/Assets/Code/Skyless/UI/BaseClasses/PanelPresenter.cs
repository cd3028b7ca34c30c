using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    /// <summary>
    /// Presenter that sits in the UI director's primary or secondary panel slot. It keeps the hide
    /// action of the controller that opened it, which the back input and the director use to close
    /// it the way its controller does.
    /// </summary>
    public abstract class PanelPresenter : Presenter, IPanelPresenter
    {
        private Action _hide;

        public PanelOrder CurrentLocation { get; set; }

        public virtual bool HasSecondary
        {
            get { return false; }
        }

        public virtual void Show()
        {
            SetActive(true);
        }

        /// <summary>
        /// A panel opened by a controller is closed through that controller; a panel without a
        /// hide action (an art panel beside a shop) is only hidden until shown again.
        /// </summary>
        public virtual void Hide()
        {
            if (_hide != null)
            {
                _hide();
            }
            else
            {
                SetActive(false);
            }
        }

        /// <summary>
        /// The show action is the controller's own; only the hide action is needed here.
        /// </summary>
        public void SetToggleFunctions(Action show, Action hide)
        {
            _hide = hide;
        }

        public Action ReturnHideAction()
        {
            return _hide;
        }
    }
}
