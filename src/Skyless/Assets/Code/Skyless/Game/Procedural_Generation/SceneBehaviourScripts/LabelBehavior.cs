/*
 * A chart label landmark that reveals its text and grants region experience once, the first time
 * the player's trigger enters it. Start zeroes its rotation, sets the font size to 72 for major or
 * 36 for minor labels, and hides both text meshes. If the label is already discovered, it shows
 * the text at once without awarding experience. Discovered awards the experience, fades the label
 * in, briefly shows the experience text and plays the discovery sound.
 */
using DG.Tweening;


using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;

using UnityEngine;

using Zenject;

using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class LabelBehavior : LandmarkBehaviour
    {
        public enum LabelType { Major, Minor }
        public LabelType LType;
        public UnityEngine.TextMesh textMesh;
        public UnityEngine.TextMesh expMesh;

        [Inject]
        private ICharacterProgressionService _characterProgressionService;
        [Inject]
        private ISFXService _sfxService;

        private bool _labelAlreadyDiscovered;

        [HideInInspector]
        public int Experience = 100;

        void Start()
        {
            transform.eulerAngles = Vector3.zero;

            _labelAlreadyDiscovered = false;
            textMesh.fontSize = LType == LabelType.Major ? 72 : 36;
            // Both meshes start fully transparent, and only the tweens below make them visible.
            expMesh.color = textMesh.color = new Color(1, 1, 1, 0);

            if (IsDiscovered.Value)
            {
                _labelAlreadyDiscovered = true;
                LabelVisibleOnStart();
            }
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
            // Once the label has been revealed, whether at Start or through Discovered, later
            // player entries are ignored.
            if (_labelAlreadyDiscovered)
                return;

            if (other.HasTag(TagName.Player))
            {
                // The text is set before Discovered, so its fade-in already shows the same region
                // experience amount that is awarded.
                expMesh.text = _characterProgressionService.ReturnExpForRegion(LType == LabelType.Major) + " Experience Gained";
                Discovered();
            }
        }

        private void LabelVisibleOnStart()
        {
            IsDiscovered.SetValueAndForceNotify(true); 
            // A zero-duration tween sets the label alpha to 1 at once; the experience text stays
            // hidden.
            DOTween.ToAlpha(() => textMesh.color, x => textMesh.color = x, 1, 0);
        }

        public void Discovered()
        {
            // If IsDiscovered is already true, whatever set it, this skips the award, tweens and
            // sound.
            if (!IsDiscovered.Value)
            {
                _characterProgressionService.AwardPlayerExp(_characterProgressionService.ReturnExpForRegion(LType == LabelType.Major), true);

                IsDiscovered.SetValueAndForceNotify(true); 
                DOTween.ToAlpha(() => textMesh.color, x => textMesh.color = x, 1, 1);

                // The experience text takes 3 seconds in all: 1 second fade-in, 1 second hold, 1
                // second fade-out.
                var seq = DOTween.Sequence();
                seq.Append(DOTween.ToAlpha(() => expMesh.color, x => expMesh.color = x, 1, 1));
                seq.AppendInterval(1);
                seq.Append(DOTween.ToAlpha(() => expMesh.color, x => expMesh.color = x, 0, 1));
            
                _sfxService.Play(_sfxService.SFXList.DiscoverLabel, false);

                _labelAlreadyDiscovered = true;
            }
        }
    }
}
