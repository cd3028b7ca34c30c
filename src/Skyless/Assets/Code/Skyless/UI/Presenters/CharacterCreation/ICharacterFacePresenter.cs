using System;
using System.Collections.Generic;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterFacePresenter : IPresenter
    {
        GameObject FeaturesContainer { get; }
        string CharacterName { get; }
        /// <summary>
        /// The level of the title shown, null when it is not one of the titles given to Init.
        /// </summary>
        int? TitleLevel { get; }
        void Random();
        void RandomNameAndTitle();
        void Init( AvatarPieceData hair, AvatarPieceData hat, AvatarPieceData brow, AvatarPieceData nose, AvatarPieceData chin, AvatarPieceData outfit, Action<HyperText> updateName, Dictionary<string, int> titles, ICharacterCreationPresenter characterPres);
    }
}
