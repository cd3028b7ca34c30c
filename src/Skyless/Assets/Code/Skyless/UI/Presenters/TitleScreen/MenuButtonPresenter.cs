using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    /// <summary>
    /// A labelled menu button used by every menu, list and alert.
    /// </summary>
    public class MenuButtonPresenter : Presenter, IMenuButtonPresenter
    {
        public Button Button;
        public HyperText Text;

        Button IMenuButtonPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        public IObservable<Unit> WhenClickButton => Button.OnClickAsObservable();

        public string ButtonText
        {
            get { return Text.text; }
            set { Text.text = value; }
        }

        public bool CurrentlySelected
        {
            get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == Button.gameObject; }
        }

        /// <summary>
        /// The label is the button's own text.
        /// </summary>
        private void Awake()
        {
            Text.transform.SetParent(Button.transform, false);
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/MenuButton";

        /// <summary>
        /// The button stays in the menu but cannot be used until SetButtonInteractable(true) (the
        /// locomotive naming modal's confirm starts so and is enabled once a name is typed).
        /// </summary>
        public void DeactivateButton()
        {
            Button.interactable = false;
        }

        public void SetButtonInteractable(bool interactable)
        {
            Button.interactable = interactable;
        }
    }
}
