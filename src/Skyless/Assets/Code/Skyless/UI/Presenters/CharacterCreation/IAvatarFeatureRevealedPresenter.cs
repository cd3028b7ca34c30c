/*
 * Revealed avatar feature option with a click action and a sprite bound to a target
 * SpriteRenderer.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface IAvatarFeatureRevealedPresenter : IPresenter
    {
        void SetButton(Action onClick);
        void Init(Sprite sprite, SpriteRenderer targetSprite);
    }
}
