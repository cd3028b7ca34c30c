/*
 * Hosts the credits panel and triggers the creation of credit blocks. Each frame where CanAdd is
 * true, Update clears it and calls the addBlock callback, so exactly one block is added for each
 * time CanAdd is set true again. Init stores the callback, resets the state, starts a four-second
 * coroutine and shows the gamepad hint if a gamepad is active. FadeAndDestroy plays the fade
 * animation and keeps a callback that CallOnDestroy runs.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System;
using System.Collections;

using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{
    public class CreditsPresenter : Presenter, ICreditsPresenter
    {
        [Inject] private IGameState _gameState;
        
        public RectTransform Container;
        public Animator Animator;
        public GameObject GamepadInfo;
        public GameObject KeyboardInfo;
        private const string FadeOutAnim = "FadeOut";
        
        private Action _fadeoutCallback;
        private Action _addBlock;
        private bool scriptReady;
        private int _generateIndex;

        public bool CanAdd;
        public bool ShouldSpeedup;

        RectTransform ICreditsPresenter.Container => Container;

        bool ICreditsPresenter.CanAdd
        {
            get { return CanAdd; }
            set { CanAdd = value; }
        }

        bool ICreditsPresenter.ShouldSpeedup
        {
            get { return ShouldSpeedup; }
            set { ShouldSpeedup = value; }
        }


        public void FadeAndDestroy(Action callback)
        {
            _fadeoutCallback = callback;
            Animator.Play(FadeOutAnim);
        }

        public void CallOnDestroy()
        {
            if (_fadeoutCallback != null)
                _fadeoutCallback();
        }

        public void CallOnFadeIn()
        {
           
        }

        public override string PrefabPath => "Prefabs/UI/Views/Credits/Credits-panel";


        public void Init(Action addBlock)
        {
            _addBlock = addBlock;
            DelayedStart();
            // Set after the reset, so Update does nothing until Init has finished.
            scriptReady = true;
            GamepadInfo.SetActive(_gameState.GamepadActive.Value);
        }
        private void DelayedStart()
        {
            ShouldSpeedup = false;
            _generateIndex = 0;
            // Starting true makes the first Update after Init add a block immediately.
            CanAdd = true;
            StartCoroutine(WaitForExitOptions());
        }

        private IEnumerator WaitForExitOptions()
        {
            yield return new WaitForSeconds(4f);
        }

        private void Update()
        {
            if (!scriptReady)
                return;

            if (CanAdd)
            {
                // Cleared before the call, so addBlock can set CanAdd again to ask for another
                // block on the next frame.
                CanAdd = false;
                _addBlock();
            }
        }

    }

}
