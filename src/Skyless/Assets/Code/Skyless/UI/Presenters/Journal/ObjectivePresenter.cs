/*
 * Fills one journal objective row with its level description and swaps the bullet for a tick once
 * the quest is completed.
 */
#region

using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public class ObjectivePresenter : Presenter,IObjectivePresenter
    {
        public Image Bullet;

        public HyperText Text;

        public Sprite TickSprite;

        public void Init(PossessionPresentation presentation)
        {
            Text.text = presentation.LevelDescriptionOnly;

            // An incomplete quest leaves the bullet with whatever sprite it already has.
            if (presentation.QuestCompleted)
            {
                Bullet.sprite = TickSprite;
            }
        }


        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Journal/ObjectivePresenter";
            }
        }
    }
}
