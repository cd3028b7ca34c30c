/*
 * Keeps a vertical list of menu buttons scrolled so the selected one stays in view, easing the
 * scroll position toward it each frame. StorePanel takes the buttons and hooks every click, and
 * Update tracks the selected index while auto-scroll is on. A click removes two entries around
 * that index and moves the selection to a neighbour.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Game.Handlers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class VerticalScrollViewPresenter : Presenter, IVerticalScrollViewPresenter
    {
        [Inject]
        private IRuntimeInputHandler _runtimeInputHandler;

        public GameObject ContainerObject;
        public GameObject FooterObject;
        public ScrollRect ScrollRect;

        private bool _shouldAutoScroll;
        private List<IMenuButtonPresenter> _itemButtons;
        private int _currBtnIndex;
        private const float LERP_TIME = 0.06f;
        private float _verticalPosition;
        GameObject IVerticalScrollViewPresenter.ContainerObject { get => ContainerObject; }
        GameObject IVerticalScrollViewPresenter.FooterObject { get => FooterObject; }

        public void Initialise()
        {
        }

        public void StorePanel(List<IMenuButtonPresenter> items)
        {

            _itemButtons = new List<IMenuButtonPresenter>(items.Where(x => !x.Equals(null)));
            // Maps an index to a normalized position where 1 is the top; with 5 buttons and index
            // 2, this gives 1 - 2/4 = 0.5.
            _verticalPosition = 1f - ((float)_currBtnIndex / (float)(_itemButtons.Count - 1));
            _shouldAutoScroll = true;
            // The handler reads the _itemButtons field when it runs, so it always works on the
            // current list, which UpdatePanelList then shrinks in place.
            _itemButtons.ForEach(x => x.Button.onClick.AddListener(() => { UpdatePanelList(_itemButtons, x); }));
        }

        void UpdatePanelList(List<IMenuButtonPresenter> items, IMenuButtonPresenter buttonClicked)
        {
            if (buttonClicked.ButtonText == "载入") return;
            _shouldAutoScroll = false;
            // Removes the entry at the tracked index and then the one before it; for example, with
            // 6 entries and index 3, entries 3 and 2 go, 4 remain, the index drops to 1 and the
            // position becomes 1 - 1/3 ≈ 0.67.
            items.RemoveAt(_currBtnIndex);
            items.RemoveAt(_currBtnIndex - 1);
            _itemButtons = items;
            if(_currBtnIndex-2 >= 0)
            {
                _currBtnIndex = _currBtnIndex - 2;
                _runtimeInputHandler.SetFirstSelected(_itemButtons[_currBtnIndex].Button.gameObject); //focus on the save game above the one that was destroyed
            }
            else if(_itemButtons.Count >= 2) //if we're deleting the first save in the list
            {
                _currBtnIndex = 1;
                _runtimeInputHandler.SetFirstSelected(_itemButtons[_currBtnIndex].Button.gameObject); //focus on the save game below the one that was destroyed
            }

            _verticalPosition = 1f - ((float)_currBtnIndex / (float)(_itemButtons.Count - 1));
            _shouldAutoScroll = true;
        }

        private void Update()
        {
            // Also keeps Update away from _itemButtons before StorePanel has set it.
            if (!_shouldAutoScroll) return;
            var selected = _itemButtons.FirstOrDefault(x => x.CurrentlySelected);
 
            if (selected != null)
            {
                var currIndex = _itemButtons.IndexOf(selected);
                _currBtnIndex = Mathf.Clamp(currIndex, 0, _itemButtons.Count - 1);
                _verticalPosition = _itemButtons.Count > 1 ? 1f - ((float)_currBtnIndex / (float)(_itemButtons.Count - 1)) : 1f;
                // Mathf.Lerp clamps its factor to 1, so each frame covers unscaledDeltaTime/0.06
                // of the remaining distance, about 28% at 60 fps, and any frame longer than 0.06 s
                // jumps straight to the target; unscaled time keeps scrolling independent of
                // timeScale.
                ScrollRect.verticalNormalizedPosition = Mathf.Lerp(ScrollRect.verticalNormalizedPosition, _verticalPosition, (Time.unscaledDeltaTime) / LERP_TIME);
            }

        }
        public override void Dispose()
        {
            Destroy(gameObject);
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/VerticalScrollView";
    }
}
