/*
 * One clickable entry of an index list. Awake caches the Button on the entry's own game object,
 * and the properties expose that button's state, icon, label and click stream. Every click plays
 * the select sound through the audio controller, alongside any listeners added through SetOnClick
 * or WhenClicked.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Priderel.Core;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class IndexItemPresenter : Presenter, IIndexItemPresenter
    {
        public Image Icon;
		public Text TextValue;

        private Button _button;
        public AudioClip ClickSFX;

        /// <summary>
        /// Order, Area and Shop are only stored for callers; nothing in this class reads them.
        /// </summary>
        public int Order { get; set; }
        public Area Area { get; set; }
        public Shop Shop { get; set; }
        private void Awake()
        {
            // Every button-based property below depends on this lookup having run and found a
            // Button.
            _button = gameObject.GetComponent<Button>();
            _button.onClick.AddListener(() =>
            {
                ServiceLocator.AudioController.PlaySelectSfx(ClickSFX);

            });
        }
        Button IIndexItemPresenter.Button
        {
            get { return _button; }
            set { _button = value; }
        }

        /// <summary>
        /// Each subscriber gets a UniRx stream that emits once per onClick of the current _button.
        /// </summary>
        IObservable<Unit> IIndexItemPresenter.WhenClicked
        {
            get { return _button.OnClickAsObservable(); }
        }

        /// <summary>
        /// ButtonEnabled and Available read and write the same interactable flag, so the last one
        /// set wins.
        /// </summary>
        public bool ButtonEnabled
        {
            get { return _button.interactable; }
            set { _button.interactable = value; }
        }

        /// <summary>
        /// Setting Hidden to true deactivates the button object, and reading reports whether it is
        /// inactive.
        /// </summary>
        public bool Hidden
        {
            get { return !_button.gameObject.activeSelf; }
            // Hidden is the inverse of the button object's active flag; with the Button found in
            // Awake, that object is this entry itself.
            set { _button.gameObject.SetActive(!value); }
        }

        public Sprite ButtonIcon
        {
            get { return Icon.sprite; }
            set { Icon.sprite = value; }
        }

        public string Text
        {
            get { return TextValue.text; }
            set { TextValue.text = value; }
        }

        public bool Available
        {
            get { return _button.interactable; }
            set { _button.interactable = value; }
        }

        public void SetOnClick(Action action)
        {
            // The Button is looked up again here rather than taken from _button, so a Button
            // assigned through the interface setter is not the one wired.
            Button button = gameObject.GetComponent<Button>();
            button.SetOnClick(action);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/IndexItem"; } }
    }
}
