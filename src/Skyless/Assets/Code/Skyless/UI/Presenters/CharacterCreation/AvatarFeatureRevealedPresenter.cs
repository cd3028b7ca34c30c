/*
 * Shows one revealed avatar option as an icon button. Init wires the button so that a click copies
 * the same sprite onto a target SpriteRenderer, which swaps what that renderer displays.
 */
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class AvatarFeatureRevealedPresenter : Presenter, IAvatarFeatureRevealedPresenter
    {
        #region Public Properties

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/CharacterCreation/AvatarFeatureRevealed";
            }
        }

        #endregion Public Properties

        #region Public Fields

        public Image Icon;
        public Button MoveItem;

        #endregion Public Fields

        #region Public Methods

        public void SetButton(Action onClick)
        {
            // Clearing listeners first means repeated Init or SetButton calls replace the click
            // handler instead of stacking several.
            MoveItem.onClick.RemoveAllListeners();
            MoveItem.SetOnClick(onClick);
        }
        #endregion Public Methods

        #region Public Methods

        public void Init(Sprite sprite, SpriteRenderer targetSprite)
        {
            Icon.sprite = sprite;
            // The closure captures both sprite and target, so each button keeps writing to the
            // renderer it was initialised with.
            SetButton(() =>
            {
                AssignSprite(sprite, targetSprite);
            });
        }

        private void AssignSprite(Sprite spriteToAssign, SpriteRenderer targetSprite)
        {
            targetSprite.sprite = spriteToAssign;
        }

        #endregion Public Methods
    }
}
