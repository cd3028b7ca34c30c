/*
 * Describes the last character creation step: it shows the three choices, holds an avatar area and
 * lists the possessions that branch and twist results grant.
 */
using System;
using System.Collections.Generic;
using Candlelight.UI;
using ModestTree.Util;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterFinalPresenter : IPresenter
    {
        /// <summary>
        /// These are the concrete CharacterChoicePresenter type, not the ICharacterChoicePresenter
        /// interface the creation frame uses.
        /// </summary>
        CharacterChoicePresenter OriginChoice { get; set; }
        CharacterChoicePresenter AffiliationChoice { get; set; }
        CharacterChoicePresenter AmbitionChoice { get; set; }
        RectTransform AvatarContainer { get; }
        RectTransform AvatarSizeContainer { get; }
        /// <summary>
        /// This is ModestTree's nine-argument Action, written in full because System is also
        /// imported.
        /// </summary>
        void Init(ModestTree.Util.Action<HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText> updateData, ICharacterCreationPresenter characterPres);
        void UpdatePossessions(List<PossessionPresentation> branchResultPossessions, List<PossessionPresentation> twistResultPossessions);
    }
}
