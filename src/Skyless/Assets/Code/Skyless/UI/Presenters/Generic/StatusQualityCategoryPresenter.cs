/*
 * Drives a collapsible status-quality group: a preview grid while collapsed, a full grid while
 * expanded, and an Animator bool kept in step. Awake caches the grids' RectTransforms for the
 * interface, and Init sets the title and the starting state. Toggle switches the state and updates
 * the category button's left navigation before setting the animator. Navigation only changes once
 * StoreCatAndQualityButton has provided both buttons.
 */
using System;
using Candlelight.UI;
using UnityEngine.UI;
using UnityEngine;
using UniRx;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Same as QualityCategoryPresenter, without CollapseIfExpanded.
    /// </summary>
    public class StatusQualityCategoryPresenter : Presenter, IStatusQualityCategoryPresenter
    {
        public Button HeaderButton;
        public HyperText Title;
        public GameObject PreviewGrid;
        RectTransform _previewGridTrans;
        public GameObject FullGrid;
        RectTransform _fullGridTrans;
        public Animator Animator;
        /// <summary>
        /// Must match the bool parameter in the prefab's animator controller, since every state
        /// change writes it under this name.
        /// </summary>
        static string ANIM_EXPANDED = "Expanded";
        bool _qualitiesExpanded;
        string _groupName;
        public SelectedObjGlowBehaviour GlowScript;
        Button _categoryButton;
        Button _topQualityButton;

        Button IStatusQualityCategoryPresenter.HeaderButton { get => HeaderButton; set => HeaderButton = value; }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/StatusQualityCategory";
            }
        }

        public void Init(string title, bool expanded)
        {
            _groupName = title;
            Title.text = title;
            _qualitiesExpanded = expanded;

            // Only the grid to hide is deactivated, which relies on both grids starting active in
            // the prefab.
            if (_qualitiesExpanded)
            {
                PreviewGrid.SetActive(false);
            }
            else
            {
                FullGrid.SetActive(false);
            }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        /// <summary>
        /// Need to store these buttons so that when we expand and collapse the categories, we can control where navigating to the left should lead to
        /// </summary>
        /// <param name="categoryButton"></param>
        /// <param name="topQualityButton"></param>
        public void StoreCatAndQualityButton(Button categoryButton, Button topQualityButton)
        {
            _categoryButton = categoryButton;
            _topQualityButton = topQualityButton;
            // Brings navigation in line with the current state straight away, so storing the
            // buttons after a Toggle still gives the right left target.
            UpdateNav(_qualitiesExpanded);
        }

        /// <summary>
        /// Null until Awake caches the transforms.
        /// </summary>
        RectTransform IStatusQualityCategoryPresenter.PreviewGrid { get { return _previewGridTrans; } }
        RectTransform IStatusQualityCategoryPresenter.ExpandedGrid { get { return _fullGridTrans; } }
        string IStatusQualityCategoryPresenter.Name { get { return _groupName; } }
        bool IStatusQualityCategoryPresenter.Expanded { get { return _qualitiesExpanded; } }
        /// <summary>
        /// Builds a new click stream on each read from whatever HeaderButton currently holds.
        /// </summary>
        IObservable<Unit> IStatusQualityCategoryPresenter.OnClickHeader { get { return HeaderButton.OnClickAsObservable(); } }

        public void Toggle()
        {
            if (_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                PreviewGrid.SetActive(true);
                FullGrid.SetActive(false);
                UpdateNav(false);
            }
            else
            {
                _qualitiesExpanded = true;
                PreviewGrid.SetActive(false);
                FullGrid.SetActive(true);
                UpdateNav(true);
            }
            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }
        void UpdateNav(bool expanded)
        {
            // Without both buttons there is nothing to link, so navigation is left untouched.
            if (_categoryButton == null || _topQualityButton == null) return;
            if (expanded)
            {
                // Navigation is a struct copy, so the modified copy has to be assigned back for
                // the button to see the new left target.
                var navOptions = _categoryButton.navigation;
                navOptions.selectOnLeft = _topQualityButton;
                _categoryButton.navigation = navOptions;
            }
            else
            {
                // Clearing selectOnLeft while the group is collapsed removes the link to the top
                // quality button.
                var navOptions = _categoryButton.navigation;
                navOptions.selectOnLeft = null;
                _categoryButton.navigation = navOptions;
            }
        }


        void Awake()
        {
            _previewGridTrans = PreviewGrid.GetComponent<RectTransform>();
            _fullGridTrans = FullGrid.GetComponent<RectTransform>();

            GlowScript.Init(false);
        }
    }
}
