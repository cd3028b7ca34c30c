/*
 * Presenter for one collapsible group in character creation. It shows a title and keeps an
 * expanded flag in step with the grid's active state and the animator's "Expanded" bool. It
 * exposes the grid's RectTransform, name, flag and header clicks through IAvatarFeaturePresenter.
 * Awake caches the RectTransform, Init sets the starting state, and Toggle or HardSetToggle change
 * it later. The presenter never subscribes to its own header button, so a click changes nothing
 * unless a caller reacts to OnClickHeader.
 */
using System;
using Candlelight;
using Candlelight.UI;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class AvatarFeaturePresenter : Presenter, IAvatarFeaturePresenter
    {
        #region Public Fields

        public Button HeaderButton;
        public HyperText Title;
        public GameObject FullGrid;
        public Animator Animator;

        #endregion Public Fields

        #region Private Fields

        private RectTransform _fullGridTrans;
        /// <summary>
        /// Holds whether the group is expanded. Every method that changes it also updates FullGrid
        /// and the animator, so the three stay in agreement.
        /// </summary>
        private bool _qualitiesExpanded = false;
        private string _groupName;
        private static string ANIM_EXPANDED = "Expanded";

        #endregion Private Fields

        #region Public Properties

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/CharacterCreation/AvatarFeature";
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Stores the title as the group name as well. A collapsed start hides the grid, but an
        /// expanded start leaves the grid's active state as the prefab had it.
        /// </summary>
        public void Init(string title, bool expanded)
        {
            _groupName = title;
            Title.text = title;
            _qualitiesExpanded = expanded;
            if (!_qualitiesExpanded)
            {
                FullGrid.SetActive(false);
            }
            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        #endregion Public Methods

        #region Explicit Interface Methods

        /// <summary>
        /// Null until Awake has run, because only Awake fills the cached transform.
        /// </summary>
        RectTransform IAvatarFeaturePresenter.ExpandedGrid => _fullGridTrans;

        #endregion Explicit Interface Methods

        #region Explicit Interface Methods

        string IAvatarFeaturePresenter.Name => _groupName;

        #endregion Explicit Interface Methods

        #region Explicit Interface Methods

        bool IAvatarFeaturePresenter.Expanded => _qualitiesExpanded;

        #endregion Explicit Interface Methods

        #region Explicit Interface Methods

        IObservable<Unit> IAvatarFeaturePresenter.OnClickHeader => HeaderButton.OnClickAsObservable();

        #endregion Explicit Interface Methods

        #region Private Methods

        private void Awake()
        {
            _fullGridTrans = FullGrid.GetComponent<RectTransform>();
        }

        #endregion Private Methods

        #region Public Methods

        public void Toggle()
        {
            if (_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                FullGrid.SetActive(false);
            }
            else
            {
                _qualitiesExpanded = true;
                FullGrid.SetActive(true);
            }
            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        /// <summary>
        /// Unlike Toggle, this sets a given state whatever the current one is, so calling it twice
        /// with true keeps the group expanded.
        /// </summary>
        public void HardSetToggle(bool setEnabled)
        {
            _qualitiesExpanded = setEnabled;
            FullGrid.SetActive(setEnabled);
            Animator.SetBool(ANIM_EXPANDED, setEnabled);
        }

        #endregion Public Methods
    }
}
