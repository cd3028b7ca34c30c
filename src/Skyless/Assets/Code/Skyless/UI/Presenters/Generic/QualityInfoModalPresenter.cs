/*
 * Shows a modal with a title and body and, once setup is complete, swaps the body for the
 * description of whichever stored requirement button is selected. Init marks the game state as in
 * a modal and starts an empty button-to-description map, and StoreButton fills it. The caller then
 * sets SetupComplete so LateUpdate starts following the EventSystem selection. Close clears the
 * modal flag and destroys the object.
 */
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Services;
using Zenject;
using UnityEngine.UI;
using UniRx;
using UniRx.Async;
using UnityEngine.EventSystems;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class QualityInfoModalPresenter : Presenter, IQualityInfoModalPresenter
    {
        [Inject]
        private IGameState _gameState;

        public HyperText Title;
        public HyperText Body;
        public RectTransform Buttons;
        public RectTransform RequirementContainer;
        public GameObject NavInfo;
        bool _setupComplete = false;

        bool IQualityInfoModalPresenter.SetupComplete { get => _setupComplete; set => _setupComplete = value; }
        GameObject IQualityInfoModalPresenter.NavInfo { get => NavInfo; set => NavInfo = value; }
        RectTransform IQualityInfoModalPresenter.RequirementContainer { get => RequirementContainer; }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/Choice Requirements";
            }
        }

        public RectTransform ButtonContainer()
        {
            return Buttons;
        }

        Dictionary<Button, string> _reqInfo;

        public void Init(string title, string content)
        {
            // Reset so LateUpdate stays idle while a new set of buttons is being stored.
            _setupComplete = false;

            Title.text = title;
            Body.text = content;

            _gameState.InModal = true;
            _reqInfo = new Dictionary<Button, string>(); //will used this to store information about requirements so we can update the description dynamically
        }

        public void Close()
        {
            _gameState.InModal = false;
            Destroy(gameObject);
        }

        public void StoreButton(Button btn, string description)
        {
            // Dictionary.Add throws for a button that is already stored, and this throws a
            // NullReferenceException if Init has not created the map yet.
            _reqInfo.Add(btn, description);
        }

        private void LateUpdate()
        {
            if (!_setupComplete) return;
            if(EventSystem.current.currentSelectedGameObject != null)
            {
                // When the selected object is not a stored button, FirstOrDefault yields the
                // default pair, whose Value is null, and that null is what gets compared and
                // written to the body.
                var reqText =_reqInfo.FirstOrDefault(x => EventSystem.current.currentSelectedGameObject == x.Key.gameObject);
                if (Body.text != reqText.Value) Body.text = reqText.Value;
            }

        }
    }
}
