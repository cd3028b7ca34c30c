/*
 * Shows a debug number field with Set, Plus and Minus buttons whose clicks are exposed as
 * observable streams. GetLevelWanted reads the typed value.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public class DebugDateAdjuster : Presenter, IDebugDateAdjuster
    {        
        public Text Header;
        public InputField inputField;
        public Button SetButton;
        public Button PlusButton;
        public Button MinusButton;

        public override string PrefabPath => "Prefabs/UI/Views/Debug/DateAdjuster";

        public int GetLevelWanted()
        {
            // int.Parse throws FormatException on empty or non-numeric text. Because Initialize
            // empties the field, calling this before a number is entered throws.
            return int.Parse(inputField.text);
        }

        public void Initialize()
        {
            inputField.text = string.Empty;
        }

        public IObservable<Unit> Set => SetButton.OnClickAsObservable();
        public IObservable<Unit> Plus => PlusButton.OnClickAsObservable();
        public IObservable<Unit> Minus => MinusButton.OnClickAsObservable();
    }
}
