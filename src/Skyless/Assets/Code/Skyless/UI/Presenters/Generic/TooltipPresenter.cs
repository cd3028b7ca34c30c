/*
 * Single tooltip view with an optional image, a title and a body inside a panel that starts
 * hidden. Each Show overload fills the parts and opens the panel, and an empty title or body is
 * hidden. Hide closes only the panel, while HideTooltipUIObject also turns off the whole object.
 */
using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class TooltipPresenter : Presenter, ITooltipPresenter
    {
        public GameObject Panel;
        public Image Image;
        public HyperText Title;
        public HyperText Body;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Tooltip";

        private void Awake()
        {
            Panel.SetActive(false);
        }

        public void Show(Sprite image, string title, string body)
        {
            Image.sprite = image;
            // A null image hides the image object, so this overload can also be used without a
            // picture.
            Image.gameObject.SetActive(image != null);
            Display(title, body);
        }

        public void Show(string title, string body)
        {
            // The text-only overloads always hide the image, even if a sprite was set by an
            // earlier call.
            Image.gameObject.SetActive(false);
            Display(title, body);
        }

        public void Show(string title, Func<string> getContent)
        {
            // getContent is read once, at the moment of showing; later changes to what it returns
            // appear only on the next Show.
            Show(title, getContent());
        }

        public void Hide()
        {
            Panel.SetActive(false);
        }

        public void ShowTooltipUIObject()
        {
            gameObject.SetActive(true);
        }

        public void HideTooltipUIObject()
        {
            // The panel is closed first, so the tooltip stays closed when the object is turned
            // back on with ShowTooltipUIObject.
            Hide();
            gameObject.SetActive(false);
        }

        public void PauseMenuOpened()
        {
            Hide();
        }

        private void Display(string title, string body)
        {
            Title.text = title;
            // Both null and empty strings hide their part; for example, Show("", body) shows only
            // the body.
            Title.gameObject.SetActive(!string.IsNullOrEmpty(title));
            Body.text = body;
            Body.gameObject.SetActive(!string.IsNullOrEmpty(body));
            Panel.SetActive(true);
        }
    }
}
