/*
 * A scroll view that shows its scrollbar handle only while the content moves, fading the handle
 * out after a short pause, and hides the top or bottom border image when the content is at that
 * end. Value-change listeners set a per-frame scrolling flag, and Update reads and resets that
 * flag to show the handle or start the fade coroutine. TweenTo gives callers a DOTween tween that
 * scrolls just far enough to bring a child's bottom edge to the bottom of the viewport.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Skyless.Assets.Code.Unity.Extensions.UI
{
    public class ChromelessScrollRect : ScrollRect
    {
        /// <summary>
        /// Set by the value-changed listener and cleared at the end of every Update, so it is true
        /// only for frames in which the content moved.
        /// </summary>
        bool _isScrolling;
        bool _scrollerVisible;

        const float _scrollFadeWait = 0.2f;
        const float _scrollFadeDuration = 0.5f;

        public Color ScrollHandleColor;

        public Image TopBorder;
        public Image BottomBorder;
        
        Image _handleRectImage;
        Color _handleRectEndColor;
        IDisposable _fadeOutScroller;

        /// <summary>
        /// A normalized position within 0.05 of an end counts as being at that end.
        /// </summary>
        private const float TOLERANCE = .05f;
        private void UpdateScroll(Vector2 vect) {
            _isScrolling = true;
        }

        void Awake() {
            onValueChanged.AddListener(UpdateScroll);
            onValueChanged.AddListener(CheckImages);

            if (TopBorder != null) {
                TopBorder.enabled = false;
            }

            if (verticalScrollbar != null && verticalScrollbar.handleRect != null) {
                _handleRectImage = verticalScrollbar.handleRect.GetComponent<Image>();
            }

            // The end colour is the handle colour at zero alpha, so the handle starts invisible
            // and fades only in alpha.
            _handleRectEndColor = new Color(ScrollHandleColor.r,ScrollHandleColor.g,ScrollHandleColor.b,0);
            
            if (_handleRectImage != null) {
                _handleRectImage.color = _handleRectEndColor;
            }

        }

        private void CheckImages(Vector2 vect) {
            if (TopBorder != null) {
                // Hides the top border within 0.05 of the top (1), and the bottom border within
                // 0.05 of the bottom (0).
                TopBorder.enabled = !(System.Math.Abs(verticalNormalizedPosition - 1) < TOLERANCE);
            }


            if (BottomBorder != null) {
                BottomBorder.enabled = !(System.Math.Abs(verticalNormalizedPosition) < TOLERANCE);
            }
            
        }

        void Update() {

            if (_isScrolling) {
                if (!_scrollerVisible) {
                    // A finished fade leaves its subscription set, and it is disposed here on the
                    // next scroll. The fade is not interrupted midway, because _scrollerVisible
                    // stays true until the fade ends.
                    if (_fadeOutScroller != null) {
                        _fadeOutScroller.Dispose();
                        _fadeOutScroller = null;
                    }
                    SetScrollerVisible();
                }
            }
            else if (_scrollerVisible && _fadeOutScroller == null)
            {
                _fadeOutScroller = Observable.FromCoroutine(FadeOutScroller).Subscribe();
            }

            _isScrolling = false;

        }

        void SetScrollerVisible() {
            if (_handleRectImage != null)
            {
                _handleRectImage.color = ScrollHandleColor;
                
            }
            _scrollerVisible = true;
        }

        IEnumerator FadeOutScroller() {
            yield return new WaitForSeconds(_scrollFadeWait);
            float wait = 0;
            // The fade advances by Time.fixedDeltaTime on each yielded frame, so it lasts about
            // 0.5 / fixedDeltaTime frames.
            while (wait < _scrollFadeDuration && _handleRectImage != null) {
                wait += Time.fixedDeltaTime;
                _handleRectImage.color = Color.Lerp(ScrollHandleColor, _handleRectEndColor, wait / _scrollFadeDuration);
                yield return null;
            }
            _scrollerVisible = false;
        }

        public DG.Tweening.Tweener TweenTo(RectTransform target, float speed) {
            // Forces a layout pass, so a child added this frame has its real position and size.
            Canvas.ForceUpdateCanvases();
            
            var viewportLocalPosition = transform.InverseTransformPoint(content.position);
            // Measures the child's bottom edge, half its height below its position, relative to
            // the content origin. Subtracting the viewport height then gives the offset that puts
            // that edge at the viewport bottom. Example: an edge 900 below with a 600 viewport
            // gives y 300.
            var childLocalPosition = transform.InverseTransformPoint(target.position - new Vector3(0f,target.rect.height/2));
            var result = new Vector2(
                viewportLocalPosition.x - childLocalPosition.x,
                viewportLocalPosition.y - childLocalPosition.y);
            
            result -= new Vector2(0, viewport.rect.height);

            // A negative y means the child already fits above the viewport bottom. The null return
            // tells SetupTween to queue nothing.
            if (result.y < 0) {
                return null;
            }

            return DG.Tweening.DOTween.To(() => content.anchoredPosition, x => content.anchoredPosition = x, result, speed);
        }

        public void ScrollToTop() {
            normalizedPosition = new Vector2(0,1);
        }

        public void ScrollToBottom() {
            normalizedPosition = new Vector2(0, 0);
        }
    }
}
