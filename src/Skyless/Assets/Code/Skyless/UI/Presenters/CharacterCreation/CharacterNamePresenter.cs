/*
 * Handles the name step of character creation: a text field for the name, a dropdown of titles,
 * and a button that fills both at random. Initialise must come first, because it supplies the
 * title-to-level map that fills the dropdown and that TitleLevel uses to resolve levels. While the
 * step is active, gamepad focus is placed on the random button, and the back action is replaced by
 * one that only restores that focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterNamePresenter : Presenter, ICharacterNamePresenter
    {
        [Inject]
        private IRandomUtility _randomUtility;

        [Inject]
        private ILogger _logger;

        [Inject]
        private IRuntimeInputHandler _runtimeInputHandler;

        public Button RandomButton;
        public InputField InputField;
        public Dropdown TitleDropdown;

        /// <summary>
        /// Title text to level; its keys become dropdown options in the dictionary's enumeration
        /// order.
        /// </summary>
        private Dictionary<string, int> _titles;

        public string Name => InputField.text;
        /// <summary>
        /// Looks up the level of the option currently shown by its text; it returns null and logs a
        /// warning if that text is not a key of _titles, such as an option the dropdown held before
        /// Initialise appended the keys.
        /// </summary>
        public int? TitleLevel
        {
            get
            {
                var selected = TitleDropdown.options[TitleDropdown.value];
                if (selected == null)
                {
                    return null;
                }

                if (!_titles.ContainsKey(selected.text))
                {
                    _logger.LogWarning("Missing title from title dropdown.");
                    return null;
                }

                return _titles[selected.text];
            }
        }

        /// <summary>
        /// Surname pool for RandomName; a new array is built on every access.
        /// </summary>
        private IEnumerable<string> Names => new[] 
            { "Fulchard", "Smythe", "Singh", "Williams", "Walker", "Edwards", "Patel", "Clarke", "Griffiths", 
            "Shaw", "Watson", "McCreary", "McDonald", "Wood", "Lewis", "Brown", "Hughes", "Evans", "Harris", "Martin", "Morris",
            "Devitt", "Urwin", "Kenwood", "Gunn", "Monty", "Shore", "Whitlock", "Whipple", "Wong", "Lau", "Woo", "Ali", "Harrison",
            "Bailey", "Welton", "Arendt", "Senior", "Flynn", "Aherne", "Minerva", "Boyle", "Burke", "Connelly", "Flannigan", "Macbride",
            "Madigan", "穆罗伊", "Murphy", "O'Connor", "Campbell", "Abernathy", "Alderdice", "Bell", "Carrington", "Covington", "Donaldson", "Forsyth", "Hobkirk",
            "Galliland", "McAdam", "McClennan"};

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterName";

        public void Initialise(Dictionary<string, int> titles)
        {
            _titles = titles;
            // AddOptions appends to the existing options, and a second click listener is added as
            // well, so calling Initialise twice lists every title twice.
            TitleDropdown.AddOptions(_titles.Keys.ToList());

            RandomButton.onClick.AddListener(() => { Random(); });

        }

        public override void HandleActivation(Button randomBtn)
        {
            _runtimeInputHandler.SetFirstSelected(RandomButton.gameObject);

            _runtimeInputHandler.SetBackAction(DummyBackMethod);
        }

        /// <summary>
        /// Re-registers itself and refocuses the random button, so each back press on this step
        /// only returns focus there.
        /// </summary>
        private void DummyBackMethod()
        {
            _runtimeInputHandler.SetBackAction(DummyBackMethod);
            _runtimeInputHandler.SetFirstSelected(RandomButton.gameObject);
        }

        private void RandomName()
        {
            var name = _randomUtility.RandomTake(Names.ToList());
            InputField.text = name;
        }

        private void RandomTitle()
        {
            // The dropdown's option count is passed as the bound for the random index.
            TitleDropdown.value = _randomUtility.RandomInt(TitleDropdown.options.Count);
        }

        /// <summary>
        /// Name and title are chosen independently of each other.
        /// </summary>
        public void Random()
        {
            RandomName();
            RandomTitle();
        }

    }
}
