/*
 * A port landmark that docks the player when the player's collider enters the port's 2D trigger
 * and undocks it on exit, passing IsMajorPort to IDockingService. While the docking service
 * reports a locomotive change, entering only finishes that change and exiting does nothing. It
 * also carries settings: area ids, an export quality and bazaar tags and text.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class PortBehaviour : LandmarkBehaviour
    {
        [Inject]
        public IDockingService DockingService;

        public bool IsMajorPort;
        public bool IsPlatform;

        [HideInInspector]
        public int SettingId;

        [HideInInspector]
        public List<int> ListofAreas;

        public int ExportQualityId;

        [Required]
        public Animator DockAnimation;

        [Required]
        public RandomClip DockingAudio;

        [Tooltip("A Comma seperated list")]
        public string BazaarItemTags = string.Empty;

        public string BazaarTitle = string.Empty;

        public string BazaarCopyText = string.Empty;

        public void Awake()
        {
            // Each port reports itself to the docking service as it wakes, before any trigger can
            // fire.
            DockingService.SetPortAvailableForWarp();
        }

        public void Discovered()
        {
            // The check keeps repeated docking from re-notifying, since SetValueAndForceNotify
            // fires subscribers even when the value is unchanged.
            if (!IsDiscovered.Value)
            {
                IsDiscovered.SetValueAndForceNotify(true);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered(other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            TriggeredExit(other);
        }

        public void TriggerEntered(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                Dock();
            }
        }

        public void TriggeredExit(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                Undock();
            }
        }

        public void Dock()
        {
            if (!DockingService.ChangingLocomotives())
            {
                // A dock marks the port discovered before the docking service takes over.
                Discovered();
                DockingService.DockPlayer(this, IsMajorPort);
            }
            else
            {
                DockingService.FinishedChangingLocomotives();
            }
        }

        public void Undock()
        {
            if (DockingService.ChangingLocomotives()) return;
            DockingService.UndockPlayer(IsMajorPort);
        }

        private void OnDrawGizmos()
        {
            // Draws, in the editor, a 120-unit line along the port's up axis plus two lines from
            // its top to points 35 units left and right of the port's position.
            Gizmos.color = Color.yellow;
            var top = transform.position + (transform.up * 60);
            var bottom = transform.position - (transform.up * 60);

            var left = transform.position - (transform.right * 35);
            var right = transform.position + (transform.right * 35);

            Gizmos.DrawLine(bottom, top);
            Gizmos.DrawLine(top, right);
            Gizmos.DrawLine(top, left);
        }
    }
}
