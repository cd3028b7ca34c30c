/*
 * Shows one chosen branch in a panel: its name, its own description joined to the outcome's
 * description, and its icon. The panel also shifts up or down to keep the currently selected UI
 * object in view. Initialize fills the panel and resets the scroll state. StorePanel then supplies
 * the panel, the scroll view and a facet presenter whose measured height becomes the step for each
 * shift. Update polls until that facet reports a nonzero height, LateUpdate then switches on the
 * check, and later Updates pass the selected object to ScrollReposition. FadeAndDestroy plays the
 * fade animation and keeps a callback that CallOnDestroy runs.
 */
using System;
using Candlelight.UI;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class FacetChoicePresenter : Presenter, IFacetChoicePresenter
    {
        public Image Icon;
        public HyperText Name;
        public HyperText Description;
        public RectTransform BranchContainer;
        public Button CloseButton;
        public  RectTransform PanelRect;
        public ScrollRect ScrollRect;
        /// <summary>
        /// Set by FadeAndDestroy and run by CallOnDestroy only if one was stored.
        /// </summary>
        private Action _fadeoutCallback;
        public Animator Animator;
        private const string FadeOutAnim = "FadeOut";
        private RectTransform _panelRect;
        private ScrollRect _scrollRect;
        /// <summary>
        /// Height of one facet row, measured once and used both as the edge margin and as the
        /// distance the panel moves.
        /// </summary>
        private float _facetHeight;
        private bool _facetHeightStored;
        /// <summary>
        /// Becomes true in the LateUpdate after the height is stored, so repositioning starts on
        /// the following Update.
        /// </summary>
        private bool _beginScrollCheck;

        private IFacetTwistPresenter _facet;
        
        [Inject] private IGameState _gameState;

        public void Initialize(BranchPresentation parentBranch, EventPresentation resultEvent)
        {
            Name.text = parentBranch.Name;
            // The blank line between the two parts separates the branch text from the result text.
            Description.text = parentBranch.Description + "\n \n" + resultEvent.Description;
            Icon.sprite = ImageHelper.GetIcon(parentBranch.Image, IconSize.Normal);
            // Must follow the sprite assignment, since ResizeImage reads the new sprite's height.
            ResizeImage();
            // These resets make a reused presenter measure again. StorePanel has to come after
            // Initialize, because Initialize clears _facet.
            _facetHeightStored = false;
            _beginScrollCheck = false;
            _facet = null;
        }

        IObservable<Unit> IFacetChoicePresenter.OnCloseClick => CloseButton.OnClickAsObservable();

        RectTransform IFacetChoicePresenter.BranchesContainer => BranchContainer;

        public void FadeAndDestroy(Action callback)
        {
            _fadeoutCallback = callback;
            Animator.Play(FadeOutAnim);
        }

        public void CallOnDestroy()
        {
            if(_fadeoutCallback != null)
                _fadeoutCallback();
        }

        public void CallOnFadeIn()
        {

        }

        /// <summary>
        /// Enlarges the icon by the sprite's extra height over the default size, scaled by
        /// EventPreviewIconSize / DefaultIconSize. For example, a sprite 20 units taller than the
        /// default with a preview size twice the default grows the icon by 40. A sprite smaller
        /// than the default gives a negative value and shrinks the icon instead.
        /// </summary>
        private void ResizeImage()
        {
            var orgHeight = Icon.sprite.rect.height;
            var newHeight = orgHeight - ImageHelper.DefaultIconSize;
            newHeight *= ImageHelper.EventPreviewIconSize / ImageHelper.DefaultIconSize;

            // A negative left offset and a positive top offset grow the rect leftward and upward,
            // keeping the bottom-right corner fixed.
            Icon.rectTransform.offsetMin = new Vector2(-newHeight, 0f);
            Icon.rectTransform.offsetMax = new Vector2(0f, newHeight);
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/FacetChoicePresenter";

        /// <summary>
        /// Supplies what ScrollReposition needs; Update does nothing with scrolling until this has
        /// set _facet.
        /// </summary>
        public void StorePanel(IFacetTwistPresenter facet)
        {
            _panelRect = PanelRect;
            _scrollRect = ScrollRect;
            _facet = facet;
        }

        void Update()
        {
            // once we've found facet height, dont do it ever again
            if (_facetHeightStored)
            {
                if (_beginScrollCheck 
                    && EventSystem.current.currentSelectedGameObject != null)
                {
                    ScrollReposition(EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>());
                }
            }
            else // store facet height, do once
            {
                if (_facet != null)
                {
                    _facetHeight = _facet.Trans.rect.height;
                    // A height of 0 leaves the flag unset, so the measurement is tried again next
                    // frame.
                    if (_facetHeight > 0)
                    {
                        _facetHeightStored = true;
                    }
                }
            }
        }

        void LateUpdate()
        {
            // after Update has run at least once, we can start checking for scroll repositioning
            if (!_beginScrollCheck 
                && _facetHeightStored)
            {
                _beginScrollCheck = true;
            }
        }
        
        /// <summary>
        /// Converts the selected object's world position into the scroll view's local space and
        /// compares its y with the edges. Example with a view 800 high and facets 100 high:
        /// maxHeight is 600. At y = -50 the panel moves down by 100; at y = -550, which is below
        /// -500, it moves up by 100; at y = -300 nothing changes.
        /// </summary>
        public void ScrollReposition(RectTransform obj)
        {
            Vector2 local = _scrollRect.transform.InverseTransformPoint(obj.position);
            float height = _scrollRect.GetComponent<RectTransform>().rect.height;
            float maxHeight = height/4*3;
            // Objects above the scroll view's pivot are ignored entirely.
            if (local.y > 0)
                return;
            
            if (local.y > -_facetHeight)
            {
                // top is near, reposition downwards
                _panelRect.localPosition = new Vector2(_panelRect.localPosition.x, _panelRect.localPosition.y - _facetHeight);
            }
            else if (local.y < -maxHeight + _facetHeight)
            {
                // bottom is near, reposition up
                _panelRect.localPosition = new Vector2(_panelRect.localPosition.x, _panelRect.localPosition.y + _facetHeight);
            }
        }
        
    }
    
}
