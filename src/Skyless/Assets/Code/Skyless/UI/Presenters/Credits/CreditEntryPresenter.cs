/*
 * Shows one credits entry that scrolls upward every frame. Once it rises past a spawn height it
 * asks for the next entry, and it stops after passing 1000 units above the screen top.
 * InitCreditEntry formats the texts, stores the spawn callback, the spawn height and the owning
 * credits presenter, and then enables Update. An entry whose title and names are both empty
 * becomes a splitter.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{
    public class CreditEntryPresenter : Presenter, ICreditEntryPresenter
    {
        private ICreditsPresenter _creditsPresenter;
        private ICreditEntryPresenter _nextEntryPresenter;
        
        public GameObject Splitter;
        public HyperText TitleText;
        public HyperText NameText;
        private bool _scriptReady;
        /// <summary>
        /// Captured once, from the screen height at the time the object is created.
        /// </summary>
        private float ScreenTop = Screen.height;
        public int ScrollSpeed;
        public bool HasSpawnedAnother;

        private int _spawnGutter;
        private Action _onDeathAction;
        private bool reachedTarget;
        
        public void InitCreditEntry(string title, string names, Action onDeathAction, int gutter, ICreditsPresenter creditsPres)
        {
            _creditsPresenter = creditsPres;
            // When both are empty the texts are cleared, and DelayedAwake then activates the
            // splitter because it checks these now-empty texts.
            if(string.IsNullOrEmpty(title) && string.IsNullOrEmpty(names))
            {
                TitleText.text = string.Empty;
                NameText.text = string.Empty;
            }
            else
            {
                // A missing title is replaced by a line break, so a names-only entry keeps its
                // layout height.
                TitleText.text = string.IsNullOrEmpty(title) ? "\n" : "<sub3>" + title + "</sub3>";
                NameText.text = "<sub2>" + names + "</sub2>";
            }

            _onDeathAction = onDeathAction;
            _spawnGutter = gutter;
            DelayedAwake();
            _scriptReady = true;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Credits/CreditEntry";

        private void DelayedAwake()
        {
            if(string.IsNullOrEmpty(TitleText.text) && string.IsNullOrEmpty(NameText.text))
            {
                Splitter.SetActive(true);
            }
            SetScrollSpeed();
        }

        private void Update()
        {
            if (!_scriptReady 
                || reachedTarget)
                return;

            // Speed is in units per second, scaled by frame time. The speed set on this frame
            // takes effect on the next frame's move.
            transform.Translate(Vector3.up * ScrollSpeed * Time.deltaTime);
            SetScrollSpeed();

            if (!HasSpawnedAnother)
            {
                // The compared value is the world y position, so the gutter is a height in world
                // units; the flag makes the spawn happen once.
                if(gameObject.transform.position.y > _spawnGutter)
                    SpawnAnother();
            }
            else
            {
                if (gameObject.transform.position.y > ScreenTop + 1000f)
                    reachedTarget = true;
            }
        }

        public void SetScrollSpeed()
        {
            // 550 while Space is held or the credits panel asks for speedup, and 100 otherwise.
            // This needs InitCreditEntry to have stored the credits presenter.
            ScrollSpeed = (Input.GetKey(KeyCode.Space) || _creditsPresenter.ShouldSpeedup) ? 550 : 100;
        }

        public void SpawnAnother()
        {
            // Invoking the stored callback is how the next entry gets created.
            _onDeathAction();
            HasSpawnedAnother = true;
        }
    }

}
