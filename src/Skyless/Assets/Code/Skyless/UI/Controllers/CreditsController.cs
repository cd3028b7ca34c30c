/*
 * Loads the credit lines from a Resources text asset into title and names pairs, then rolls them
 * on the title screen through a credits presenter. Show reads the list, resets the index and hands
 * AddBlock to the presenter. Each call of AddBlock spawns the next entry presenter and gives it
 * RequestNext, which only raises the presenter's CanAdd flag. Once the list is used up, one timer
 * calls Hide after EndDelay seconds. Hide drops the timer, the entries and the presenter, then
 * runs the exit callback.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Credits;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Rolls the credits (Resources/Text/Credits: "title|names" a line) on the title screen, one entry after
    /// another, and leaves a few seconds after the last one.
    /// </summary>
    public class CreditsController : Controller, ICreditsController
    {
        public const string CreditsPath = "Text/Credits";
        /// <summary>
        /// Handed unchanged to every entry presenter; this class does nothing else with it.
        /// </summary>
        private const int SpawnGutter = 150;
        /// <summary>
        /// Seconds between the AddBlock call that finds the list used up and the automatic Hide.
        /// </summary>
        private const float EndDelay = 6f;

        private readonly IPresenterFactory<ICreditsPresenter> _creditsFactory;
        private readonly IPresenterFactory<ICreditEntryPresenter> _entryFactory;
        private readonly List<IPresenter> _entries = new List<IPresenter>();
        /// <summary>
        /// Pairs in file order, read again on every Show; _index is the position of the next one to
        /// spawn.
        /// </summary>
        private List<KeyValuePair<string, string>> _credits;
        private ICreditsPresenter _creditsPresenter;
        private Action _exitCallback;
        private IDisposable _endTimer;
        private int _index;

        public CreditsController(IPresenterFactory<ICreditsPresenter> creditsFactory,
            IPresenterFactory<ICreditEntryPresenter> entryFactory)
        {
            _creditsFactory = creditsFactory;
            _entryFactory = entryFactory;
        }

        public bool IsOpen
        {
            get { return _creditsPresenter != null; }
        }

        public void Show(Action exitCallback)
        {
            // A second Show while open is ignored, so the first exit callback stays in force.
            if (IsOpen)
            {
                return;
            }
            _exitCallback = exitCallback;
            _credits = ReadCredits();
            _index = 0;
            _creditsPresenter = _creditsFactory.Create(Director.TitleScreen, string.Empty);
            _creditsPresenter.Init(AddBlock);
        }

        public void Hide()
        {
            if (!IsOpen)
            {
                return;
            }
            // Disposing and nulling the timer first stops a pending close from running Hide again.
            // It also lets the next Show schedule a new timer, because AddBlock only starts one
            // while _endTimer is null.
            if (_endTimer != null)
            {
                _endTimer.Dispose();
                _endTimer = null;
            }
            _entries.ForEach(x => x.Destroy());
            _entries.Clear();
            _creditsPresenter.Destroy();
            _creditsPresenter = null;
            if (_exitCallback != null)
            {
                _exitCallback.Invoke();
            }
        }

        public void Speedup(bool fast)
        {
            if (IsOpen)
            {
                _creditsPresenter.ShouldSpeedup = fast;
            }
        }

        /// <summary>
        /// Called by the presenter whenever the last entry asks for the next one.
        /// </summary>
        private void AddBlock()
        {
            // With three credits, calls one to three spawn entries 0, 1 and 2, and the fourth
            // starts the timer; later calls do nothing. With an empty list, as when the asset is
            // missing, the first call starts the timer.
            if (_index >= _credits.Count)
            {
                if (_endTimer == null)
                {
                    _endTimer = Observable.Timer(TimeSpan.FromSeconds(EndDelay)).Subscribe(x => Hide());
                }
                return;
            }
            var credit = _credits[_index];
            _index++;
            var entry = _entryFactory.Create(_creditsPresenter.Container, string.Empty);
            entry.InitCreditEntry(credit.Key, credit.Value, RequestNext, SpawnGutter, _creditsPresenter);
            _entries.Add(entry);
        }

        /// <summary>
        /// Given to every entry; it does nothing once the credits are closed.
        /// </summary>
        private void RequestNext()
        {
            if (IsOpen)
            {
                _creditsPresenter.CanAdd = true;
            }
        }

        private static List<KeyValuePair<string, string>> ReadCredits()
        {
            var credits = new List<KeyValuePair<string, string>>();
            var asset = Resources.Load<TextAsset>(CreditsPath);
            if (asset == null)
            {
                Debug.LogError("No credits at Resources/" + CreditsPath);
                return credits;
            }
            foreach (var raw in asset.text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.StartsWith("#"))
                {
                    continue;
                }
                // Only the first bar splits, so "Art|A|B" gives the title "Art" and the names
                // "A|B". A line with no bar gets empty names, and a blank line in the middle
                // becomes an empty entry.
                var parts = line.Split(new[] { '|' }, 2);
                credits.Add(new KeyValuePair<string, string>(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : string.Empty));
            }
            // The split leaves an empty last line after the final newline.
            if (credits.Count > 0 && credits[credits.Count - 1].Key.Length == 0 && credits[credits.Count - 1].Value.Length == 0)
            {
                credits.RemoveAt(credits.Count - 1);
            }
            return credits;
        }
    }
}
