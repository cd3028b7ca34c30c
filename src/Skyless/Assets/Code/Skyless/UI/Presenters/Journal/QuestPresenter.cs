/*
 * Builds one collapsible quest entry in the journal. Init fills the icon, the name (suffixed when
 * completed) and a token-formatted description, then applies the starting expanded state. Toggle
 * flips that state later. Both keep the description, the subtask container and the animator's
 * "Expanded" flag in step. Header clicks are exposed as an observable so a controller can decide
 * when to call Toggle.
 */
#region

using System;
using Candlelight.UI;
using Priderel.Core;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public class QuestPresenter : Presenter, IQuestPresenter
    {
        /// <summary>
        /// Animator bool parameter that mirrors _expanded.
        /// </summary>
        private static string ANIM_EXPANDED = "Expanded";

        public Button HeaderButton;

        public Image Icon;

        public HyperText Name;

        public HyperText Description;

        public RectTransform TaskContainer;

        public Animator Animator;

        private bool _expanded;
        public SelectedObjGlowBehaviour GlowScript;

        Button IQuestPresenter.Button
        {
            get { return HeaderButton; }
            set { HeaderButton = value; }
        }

        RectTransform IQuestPresenter.SubtaskContainer
        {
            get { return TaskContainer; }
        }

        public void Init(PossessionPresentation quest, bool expanded, Character character, IStoryFormatter formatter)
        {
            Icon.sprite = ImageHelper.GetIcon(quest.ImageName, IconSize.Small);
            if (quest.QuestCompleted)
            {
                Name.text = quest.Name + " (completed)";
            }
            else
            {
                Name.text = quest.Name;
            }
            
            // The name-independent text is assembled first and tokens are replaced afterwards, so
            // tokens in either the description or the level text get substituted for this
            // character.
            Description.text = quest.Description + " " + quest.LevelDescriptionOnly + ".";
            Description.text = formatter.ReplaceAllTokens(Description.text, character);

            _expanded = expanded;

            // Only the collapsed case changes activity here; when starting expanded, the two
            // objects keep their current active state.
            if (!_expanded)
            {
                Description.gameObject.SetActive(false);
                TaskContainer.gameObject.SetActive(false);
            }

            Animator.SetBool(ANIM_EXPANDED, _expanded);

            GlowScript.Init(false);
        }

        bool IQuestPresenter.Expanded
        {
            get { return _expanded; }
        }

        IObservable<Unit> IQuestPresenter.OnClickHeader
        {
            get { return HeaderButton.OnClickAsObservable(); }
        }

        /// <summary>
        /// Every branch sets the same two objects and the animator, so the visible state and the
        /// flag cannot drift apart.
        /// </summary>
        public void Toggle()
        {
            if (_expanded)
            {
                _expanded = false;
                Description.gameObject.SetActive(false);
                TaskContainer.gameObject.SetActive(false);
            }
            else
            {
                _expanded = true;
                Description.gameObject.SetActive(true);
                TaskContainer.gameObject.SetActive(true);
            }

            Animator.SetBool(ANIM_EXPANDED, _expanded);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Journal/QuestPresenter"; }
        }
    }
}
