/*
 * Shows the player's currency line and uses the presenter's own Trans as the container for
 * possession categories.
 */
#region

using Candlelight.UI;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Possessions
{
    public class PossessionsPresenter : Presenter, IPossessionsPresenter
    {

        public HyperText Currency;

        public void SetCurrency(int quantity)
        {
            // HyperText markup: the bold label is followed by a quad tagged with the "currency"
            // class, and the number is appended after that inline icon.
            Currency.text = "<b>金镑:</b> <quad class=\"currency\">" + quantity;
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Possessions/PossessionsPanel"; }
        }

        public RectTransform CategoryContainer
        {
            get { return Trans; }
        }
    }
}
