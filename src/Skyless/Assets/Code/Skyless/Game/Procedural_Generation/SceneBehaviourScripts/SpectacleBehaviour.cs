/*
 * A spectacle landmark that marks itself discovered when the player enters its 2D trigger. Only
 * the first discovery calls NotifyAndAward; later entries change nothing.
 */
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class SpectacleBehaviour : LandmarkBehaviour
    {
        public int TerrorChange;
        public int ExperienceGained;
        public string Description;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                Discovered();
            }
        }

        public void Discovered()
        {
            // The guard makes the award path run once per landmark instance, however often the
            // player passes through.
            if (!IsDiscovered.Value)
            {
                IsDiscovered.SetValueAndForceNotify(true);
                NotifyAndAward();
            }
        }

        private void NotifyAndAward()
        {

        }
    }
}
