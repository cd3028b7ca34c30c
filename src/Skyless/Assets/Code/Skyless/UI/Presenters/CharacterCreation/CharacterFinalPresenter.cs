/*
 * Shows the summary page of character creation: origin, history and ambition texts, the captain's
 * name, and status widgets for the qualities the choices grant. Init hands the three choice
 * presenters to the creation presenter and stores an update callback that fills nine text fields.
 * HandleActivation and Random call that callback again to refresh the texts. HandleActivation then
 * splits bracketed ambition text into a separate descriptive field, and UpdatePossessions sets the
 * status widgets from the combined possession lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Priderel.Presentation.PresentationData;
using TMPro;
using UnityEngine.UI;
using ModestTree.Util;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
	public class CharacterFinalPresenter : Presenter, ICharacterFinalPresenter
    {
        [Zenject.Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
        [Zenject.Inject] private Game.Handlers.IRuntimeInputHandler _runtimeInputHandler;

        public CharacterChoicePresenter OriginChoice;
        CharacterChoicePresenter ICharacterFinalPresenter.OriginChoice { get { return OriginChoice; } set { OriginChoice = value; } }

        public CharacterChoicePresenter AffiliationChoice;
        CharacterChoicePresenter ICharacterFinalPresenter.AffiliationChoice { get { return AffiliationChoice; } set { AffiliationChoice = value; } }
        
        public CharacterChoicePresenter AmbitionChoice;
        CharacterChoicePresenter ICharacterFinalPresenter.AmbitionChoice { get { return AmbitionChoice; } set { AmbitionChoice = value; } }
     
        public HyperText OriginTitle;
        public HyperText OriginDescription;
        public HyperText OriginDescriptive;


        public HyperText HistoryTitle;
        public HyperText HistoryDescription;
        public HyperText HistoryDescriptive;

        public HyperText AmbitionTitle;
        public HyperText AmbitionDescription;
        public HyperText AmbitionDescriptive;

        public HyperText CaptainsName;

        public StatusWithNumber Iron;
        public StatusWithNumber Hearts;
        public StatusWithNumber Mirrors;
        public StatusWithNumber Veils;
        public StatusWithNumber Affiliation;
        public RectTransform AvatarContainer;
        RectTransform ICharacterFinalPresenter.AvatarContainer { get { return AvatarContainer; } }
        public RectTransform AvatarSizeContainer;
        RectTransform ICharacterFinalPresenter.AvatarSizeContainer { get { return AvatarSizeContainer; } }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterCreation/CharacterFinal"; }
        }

        private ICharacterCreationPresenter _characterCreationPresenter;
        /// <summary>
        /// Callback supplied through Init that writes the nine text fields. AmbitionDescriptive is
        /// not among its arguments, so only HandleActivation sets it.
        /// </summary>
        private ModestTree.Util.Action<HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText> UpdateData;

        public void Init(ModestTree.Util.Action<HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText, HyperText> updateData, ICharacterCreationPresenter characterPres)
        {
            _characterCreationPresenter = characterPres;

            // The creation presenter receives these references before the first UpdateData call.
            // That call runs at once, so Init needs a non-null callback.
            _characterCreationPresenter.OriginChoice = OriginChoice;
            _characterCreationPresenter.AffiliationChoice = AffiliationChoice;
            _characterCreationPresenter.AmbitionChoice = AmbitionChoice;
            UpdateData = updateData;
            UpdateData(OriginTitle, OriginDescription, OriginDescriptive, HistoryTitle, HistoryDescription, HistoryDescriptive, AmbitionTitle, AmbitionDescription, CaptainsName);
        }

        public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            UpdateData(OriginTitle, OriginDescription, OriginDescriptive, HistoryTitle, HistoryDescription, HistoryDescriptive, AmbitionTitle, AmbitionDescription, CaptainsName);
            // First selection goes to the button passed in, while the face panel starts on a
            // cycler arrow.
            _runtimeInputHandler.SetFirstSelected(randomBtn.gameObject);
            _characterCreationPresenter.PanelDescription.text = "In summary...";
            _characterCreationPresenter.ToggleHeaders(true);

            // Quick and dirty way to sanitise visual representation of crew story
            AmbitionDescription.text = AmbitionDescription.text.Replace("[", "<descriptive>");
            AmbitionDescription.text = AmbitionDescription.text.Replace("]", "</descriptive>");

            // The text is split around the first marker. The part before it stays in
            // AmbitionDescription, and the second piece goes to AmbitionDescriptive with its
            // opening tag restored. Example: "Rise [a grim tale]" becomes "Rise " and
            // "<descriptive>a grim tale</descriptive>". Any third piece is dropped, and when there
            // is no bracket AmbitionDescriptive keeps its earlier text.
            var splits = AmbitionDescription.text.Split(new[] { "<descriptive>" }, StringSplitOptions.None);

            if (splits.Length > 0)
            {
                AmbitionDescription.text = splits[0];
            }
            if (splits.Length > 1)
            {
                AmbitionDescriptive.text = "<descriptive>" + splits[1];
            }
        }


        /// <summary>
        /// Refreshes the nine texts only. The ambition split from HandleActivation is not redone
        /// here.
        /// </summary>
        public void Random()
        {
            UpdateData(OriginTitle, OriginDescription, OriginDescriptive, HistoryTitle, HistoryDescription, HistoryDescriptive, AmbitionTitle, AmbitionDescription, CaptainsName);
        }

        /// <summary>
        /// Branch possessions come before twist possessions, so when both hold the same quality
        /// FirstOrDefault takes the branch entry. A widget with no matching possession keeps
        /// whatever it showed before.
        /// </summary>
        public void UpdatePossessions(List<PossessionPresentation> branchResultPossessions, List<PossessionPresentation> twistResultPossessions)
        {
            List<PossessionPresentation> possessions = new List<PossessionPresentation>();

            possessions.AddRange(branchResultPossessions);
            possessions.AddRange(twistResultPossessions);

            PossessionPresentation possession = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Iron().Id);
            if (possession != null)
            {
                Iron.Setup(possession);
            };

            possession = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Hearts().Id);
            if (possession != null)
            {
                Hearts.Setup(possession);
            };

            possession = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Veils().Id);
            if (possession != null)
            {
                Veils.Setup(possession);
            };

            possession = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Mirrors().Id);
            if (possession != null)
            {
                Mirrors.Setup(possession);
            };

            // Affiliation is matched by a substring of the possession name rather than by a
            // well-known quality id, and the first match wins.
            possession = possessions.FirstOrDefault(x => x.Name.Contains("特性") );
            if (possession != null)
            {
                Affiliation.Setup(possession);
            };
        }
    }
}
