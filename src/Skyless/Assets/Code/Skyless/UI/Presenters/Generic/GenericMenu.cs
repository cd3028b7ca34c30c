/*
 * Menu view that sets a title and an optional background and exposes the container that buttons
 * are added to.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class GenericMenu : Presenter, IGenericMenu
    {
        public HyperText Title;
        public GameObject Background;
        public RectTransform ButtonContainer;

        RectTransform IGenericMenu.ButtonContainer => ButtonContainer;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/GenericMenu";

        public void Init(string title, bool withBackground = false)
        {
            Title.text = title;
            // The background is off unless withBackground is passed as true.
            Background.SetActive(withBackground);
        }
    }
}
