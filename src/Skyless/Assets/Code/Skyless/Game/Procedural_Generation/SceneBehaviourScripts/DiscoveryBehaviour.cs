/*
 * Drives a landmark that the player can discover and interact with. Entering its trigger marks it
 * discovered and offers it to the available-discoveries service, optionally preparing a dock or
 * forcing the interaction; leaving withdraws the offer and undocks. Init resets state, and for
 * Loot discoveries it starts a tick counter and a coroutine that destroys the object after a tick
 * limit or once the player is far away. Subscriptions gathered in _disposables are disposed in
 * OnDestroy, and returning to the title screen destroys the object. The interaction sound comes
 * from an override or, by default, from the interaction type.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using global::Skyless.Assets.Code.Skyless.Art.Managers;
    using global::Skyless.Assets.Code.Skyless.Audio.Interfaces;
    using global::Skyless.Assets.Code.Skyless.Audio.Managers;
    using global::Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
    using global::Skyless.Assets.Code.Skyless.Game.Data;
    using global::Skyless.Assets.Code.Skyless.Game.Config;
    using global::Skyless.Assets.Code.Skyless.Game.Helpers;
    using global::Skyless.Assets.Code.Skyless.Game.Services;
    using global::Skyless.Assets.Code.Skyless.UI.Enums;
    using global::Skyless.Assets.Code.Skyless.UI.Interfaces;
    using global::Skyless.Assets.Code.Skyless.Utilities.Logging;
    using Sirenix.OdinInspector;
    using UniRx;
    using UnityEngine;
    using Zenject;

    public class DiscoveryBehaviour : LandmarkBehaviour
    {
		[Inject]
		private IAvailableDiscoveries _availableDiscoveries;

		[Inject]
		private ILocomotiveService _locomotiveService;

		[Inject]
		private IConfiguration _config;

		[Inject]
		private IGameState _gameState;

		[Inject]
		private ITime _time;

		[Inject]
		private global::Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger _logger;

		[Inject]
		private IChartController _chartController;

		[Inject]
		private ISFXService _sfxService;

		public DiscoveryInteraction.Type InteractionType;

		public bool InsistentDiscovery;

		[Header("Audio"), Tooltip("If set to Default, the interaction sound played will be selected base on the interaction type (Loot, Break OPen etc). This setting allows that sound to be overridden if necessary")]
		public DiscoveryInteractionSoundType InteractionSoundOverride;

		// For interactive discoveries, store how many seconds this object will wait before its discovery button action is invalidated. Set to -1 to disable despawn timer. 
		[Header("How long before the discovery will depsawn")] 
		public int TimeToDespawn;

		private bool _playerInCollider;
        private float _timer;
        private bool _waiting;
		private bool _hasBeenDestroyed;
		
        public List<EditableQualityRequirement> qualityRequirements;

		[Space(10)]
		[Header("Dockable Discoveries must have these properties assigned")]
		public bool IsDockableDiscovery;
		public GameObject Dock;
		public Animator DockAnimator;
		public RandomClip DockAudioClip;

		[Space(10)]
	    public bool Persists;
        public bool MultipleInteractions;
        [HideInInspector]
        public bool BeenUsed;

        private IDisposable _disposable;
        public List<AwardGroup> AwardQualities = new List<AwardGroup>();
        public int StoryletId = -1;
		private List<IDisposable> _disposables = new List<IDisposable>();
		public SceneBehaviour SceneBehaviour;

		public string WarpGateTo = string.Empty;

		public DiscoveryAnimationManager AnimationManager;
		public DiscoveryAudioManager AudioManager;
		public string InteractVerb;

		public int placementRadius = 100;
		public bool rotate = true;

		[HideInInspector] public bool TransientFound;
		[HideInInspector] public bool Transient;

        [BoxGroup("Pre-Content QEffect")]
        public List<EditableQualityRequirement> PreContentEffects = new List<EditableQualityRequirement>();

        public void Init(int storyletId = -1)
		{
            this._hasBeenDestroyed = false;

			// Passing -1 keeps the current StoryletId, so an id set on the component is replaced
			// only by an explicit argument.
			if (storyletId != -1)
			{
                StoryletId = storyletId;
			}
			this._timer = 0;
			
			this._waiting = false;

			if (InteractionType == DiscoveryInteraction.Type.Loot)
			{
				this._waiting = true;
				// _timer counts batches of 60 WhenTicks events, not seconds. For example, a
				// TimeToDespawn of 5 is reached after 300 ticks.
				this._disposables.Add(this._time.WhenTicks.Buffer(60).Subscribe(x => TimeIncrement()));
				StartCoroutine(ShouldDespawn());
			}

			this._disposables.Add(
				this._gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => DestroyOnReturnToTitleScreen()));
        }

		private void DestroyOnReturnToTitleScreen()
		{
			if (!_hasBeenDestroyed)
			{
				HandleDestruction();
			}
		}

		 private void TimeIncrement()
        {
            this._timer++;
        }

        public void OnTriggerEnter2D(Collider2D col)
        {
			if (col.gameObject.HasTag(TagName.Player))
            {
                Discovered();

                // The landmark is marked discovered on every player entry, but it is offered for
                // interaction only if it is unused or allows multiple interactions.
                if (!BeenUsed || MultipleInteractions)
                {
                    this._playerInCollider = true;
					_availableDiscoveries.AddDiscovery(StoryletId, this);

					if (IsDockableDiscovery)
					{
						// Docking needs all three of the animator, clip and dock. If any one is
						// missing, a warning is logged and docking is skipped.
						if (DockAnimator == null || DockAudioClip == null || Dock == null)
						{
							Debug.Log("Warning! Transit Dock missing properties");
						}
						else {
							_locomotiveService.PlayerActor.PrepareToDockAtDiscovery(DockAnimator, DockAudioClip, Dock);
						}
					}

					if (InsistentDiscovery)
					{
						_availableDiscoveries.InteractWith();
					}
                }
            }
        }

        public void OnTriggerExit2D(Collider2D col)
        {
			if (col.gameObject.HasTag(TagName.Player) )
            {
                this._playerInCollider = false;
				// The exit removes the pair of this and StoryletId even when the entry did not add
				// it.
				_availableDiscoveries.RemoveDiscovery(new KeyValuePair<DiscoveryBehaviour, int>(this, StoryletId));

				if (IsDockableDiscovery)
				{
					_locomotiveService.PlayerActor.SetAsUndocked();
				}
            }
        }

        public void Discovered()
        {
            // The value is set and forced to notify only the first time, so subscribers see a
            // single change to true.
            if (!IsDiscovered.Value)
            {
                IsDiscovered.SetValueAndForceNotify(true);
            }
        }

		public void PlayInteractionSound()
		{
			_sfxService.Play(GetInteractionSound());
		}

		// Split out so that any disparity between interaction type and sound is not tied to the discovery itself.
		private SoundDefinition GetInteractionSound()
		{
			// None yields a null sound. Default and any value not listed fall back to the
			// interaction-type mapping. For example, Mine plays InteractMine whatever the type,
			// while Default on a BreakOpen discovery plays DefaultBreakOpen.
			switch (InteractionSoundOverride)
			{
				case(DiscoveryInteractionSoundType.None): return null;
				case(DiscoveryInteractionSoundType.Assay): return _sfxService.SFXList.DefaultInteract;
				case(DiscoveryInteractionSoundType.Mine): return _sfxService.SFXList.InteractMine ;
				case(DiscoveryInteractionSoundType.Harvest): return _sfxService.SFXList.InteractHarvest;
				default: return GetDefaultInteractionSound();
			}
		}

		private SoundDefinition GetDefaultInteractionSound()
		{
			switch (InteractionType)
			{
				case DiscoveryInteraction.Type.BreakOpen: return _sfxService.SFXList.DefaultBreakOpen;
				case DiscoveryInteraction.Type.Interact: return _sfxService.SFXList.DefaultInteract;
				case DiscoveryInteraction.Type.Loot: return _sfxService.SFXList.DefaultLoot;
				case DiscoveryInteraction.Type.SmashThrough: return _sfxService.SFXList.DefaultSmashThrough;
				default :  return _sfxService.SFXList.DefaultInteract;
			}
		}

		public enum DiscoveryInteractionSoundType
		{
			Default,
			None,
			Mine,
			Harvest,
			Assay
		}

        public void HandleDestruction()
        {
			_chartController.ScoutClearTransient(this);
            _hasBeenDestroyed = true;
            // In the editor the object is removed at once with DestroyImmediate; in a build,
            // Destroy removes it at the end of the frame. ScoutClearTransient runs here and again
            // in OnDestroy.
            if (Application.isEditor)
            {
                DestroyImmediate(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        private void OnDestroy()
		{
			_chartController.ScoutClearTransient(this);
            _hasBeenDestroyed = true;
			if (_disposables.Count > 0)
			{
				_disposables.ForEach(x => x.Dispose());
			}
        }

		private IEnumerator ShouldDespawn()
		{
			// Each pass ends with a 0.2-second wait. Stopped time only adds a one-frame yield, and
			// the checks still run in that pass. The loop ends once _timer reaches TimeToDespawn
			// (unless it is -1) or the player is at least SpawnDistance away, and then the object
			// is destroyed.
			while (_waiting)
			{
				if (_gameState.TimeStopped)
				{
					yield return null;
				}

				if (_timer >= TimeToDespawn && TimeToDespawn != -1)
				{
					_waiting = false;
					yield return null;
				}

				var distanceFromPlayer = Vector2.Distance(transform.position, _locomotiveService.PlayerTransform.position);
				
				if (distanceFromPlayer >= _config.SpawnDistance)
				{
					_waiting = false;
					yield return null;
				}

				yield return new WaitForSeconds(0.2f);
			}

			HandleDestruction();
		}
    }
}
