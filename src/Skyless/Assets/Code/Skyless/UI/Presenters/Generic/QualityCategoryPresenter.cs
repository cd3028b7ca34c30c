/*
 * Drives a collapsible group of quality icons under a header: a preview grid while collapsed, a
 * full grid while expanded, and an Animator bool that mirrors the state. Awake caches both grids'
 * RectTransforms so the interface can hand them to whoever fills the grids. Init sets the title
 * and the starting state, and Toggle or CollapseIfExpanded change it later. Once
 * StoreCatAndQualityButton has supplied the buttons, expanding points the category button's left
 * navigation at the top quality button, and collapsing clears that link.
 */
using Candlelight.UI;
using System;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;
using Skyless.Assets.Code.Skyless.Game.Services;
using UniRx.Async;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Priderel.Presentation;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class QualityCategoryPresenter : Presenter, IQualityCategoryPresenter
    {
        public Button HeaderButton;
        public HyperText Title;
        public GameObject PreviewGrid;
        RectTransform _previewGridTrans;
        public GameObject FullGrid;
        RectTransform _fullGridTrans;
        public Animator Animator;
        /// <summary>
        /// Parameter name passed to Animator.SetBool on every state change, so it must match the
        /// bool parameter in the prefab's animator controller.
        /// </summary>
        static string ANIM_EXPANDED = "Expanded";
        bool _qualitiesExpanded;
        string _groupName;
        public SelectedObjGlowBehaviour GlowScript;
        Button _categoryButton;
        Button _topQualityButton;

        Button IQualityCategoryPresenter.HeaderButton { get => HeaderButton; set => HeaderButton = value; }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/QualityCategory";
            }
        }

        public void Init(string title, bool expanded)
        {
            _groupName = title;
            Title.text = title;
            _qualitiesExpanded = expanded;

            // Only the grid that should be hidden is deactivated, and the other keeps the active
            // state the prefab gave it, so this relies on both grids starting active.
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

        RectTransform IQualityCategoryPresenter.PreviewGrid { get { return _previewGridTrans; } }
        RectTransform IQualityCategoryPresenter.ExpandedGrid { get { return _fullGridTrans; } }
        string IQualityCategoryPresenter.Name { get { return _groupName; } }
        bool IQualityCategoryPresenter.Expanded { get { return _qualitiesExpanded; } }
        /// <summary>
        /// Each read builds a fresh click stream from whatever HeaderButton holds at that moment,
        /// so swapping the button through the interface setter only affects later subscriptions.
        /// </summary>
        IObservable<Unit> IQualityCategoryPresenter.OnClickHeader { get { return HeaderButton.OnClickAsObservable(); } }

        /// <summary>
        /// Need to store these buttons so that when we expand and collapse the categories, we can control where navigating to the left should lead to
        /// </summary>
        /// <param name="categoryButton"></param>
        /// <param name="topQualityButton"></param>
        public void StoreCatAndQualityButton(Button categoryButton, Button topQualityButton)
        {
            _categoryButton = categoryButton;
            _topQualityButton = topQualityButton;
            // Applies navigation for the current state straight away, so the buttons can be stored
            // before or after the first Toggle.
            UpdateNav(_qualitiesExpanded);
        }

        void UpdateNav(bool expanded)
        {
            // Until both buttons are stored there is nothing to link, so calls from Toggle before
            // StoreCatAndQualityButton do nothing.
            if (_categoryButton == null || _topQualityButton == null) return;
            if (expanded)
            {
                // Navigation is a struct, so it is copied, changed and assigned back; changing the
                // copy alone would leave the button's navigation as it was.
                var navOptions = _categoryButton.navigation;
                navOptions.selectOnLeft = _topQualityButton;
                _categoryButton.navigation = navOptions;
            }
            else
            {
                var navOptions = _categoryButton.navigation;
                navOptions.selectOnLeft = null;
                _categoryButton.navigation = navOptions;
            }
        }
        /// <summary>
        /// Switch between the preview and expanded grid
        /// </summary>
        public void Toggle()
        {
            if (_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                PreviewGrid.SetActive(true);
                FullGrid.SetActive(false);
            }
            else
            {
                _qualitiesExpanded = true;
                PreviewGrid.SetActive(false);
                FullGrid.SetActive(true);
            }
            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
            UpdateNav(_qualitiesExpanded);
        }

        /// <summary>
        /// Collapses without going through Toggle and, unlike Toggle, leaves the category button's
        /// left navigation as it was; does nothing when the group is already collapsed.
        /// </summary>
        public void CollapseIfExpanded()
        {
            if(_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                PreviewGrid.SetActive(true);
                FullGrid.SetActive(false);
                Animator.SetBool(ANIM_EXPANDED, false);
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
