/*
 * Tracks the discoveries the player is currently in range of, as an ordered list of (behaviour,
 * storylet id) pairs, and drives the interaction prompt and what happens on interact. The last
 * entry in the list is the one the prompt describes and the one InteractWith acts on. AddDiscovery
 * and RemoveDiscovery keep the prompt in step with that last entry. InteractWith checks that the
 * game is in a state that allows interaction and that the entry's requirements are met, then
 * applies any pre-content effects. It then calls ApplyEffects, either directly or once the harvest
 * animation finishes. ApplyEffects either opens the discovery's storylet or grants a
 * weighted-random award group: qualities, spawned hostile agents and an ambient message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Skyless.Assets.Code.Skyless.UI.Enums;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public class AvailableDiscoveries : IAvailableDiscoveries
	{
		/// <summary>
		/// Entries are in arrival order and the last one is treated as the top. Key is the
		/// behaviour; Value is the storylet id that GoToLastAvailableStoryletId passes on.
		/// </summary>
		public List<KeyValuePair<DiscoveryBehaviour, int>> Discoveries = new List<KeyValuePair<DiscoveryBehaviour, int>>();
		private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
		private readonly IStoryletController _storyletController;
		private readonly IInteractionPrompt _interactionPrompt;
		private readonly ICharacterService _characterService;
		private readonly IEventRepository _eventRepository;
		private readonly IPlayerInput _playerInput;
		private readonly IGameState _gameState;
		private readonly ILogger _logger;
		private readonly IQualityRepository _qualityRepository;
		private readonly IStoryFormatter _storyFormatter;
		private readonly ILocomotiveService _locomotiveService;
		private readonly IRandomUtility _randomUtility;
		private readonly IChartController _chartController;
		private readonly IConfiguration _configuration;
		private readonly IAgentService _agentService;
		private readonly IOnScreenMessageService _onScreenMessageService;	
		/// <summary>
		/// Latch used by CanInteract so that a held interact key triggers only once.
		/// </summary>
		private bool _keyDown;
		/// <summary>
		/// Set in InteractWith before the requirement check, so it also points at a discovery whose
		/// interaction was refused.
		/// </summary>
		private DiscoveryBehaviour _currentDiscoveryBehaviour;

		/// <summary>
		/// Field-injected by Zenject after construction, so it must not be used from the
		/// constructor.
		/// </summary>
		[Inject] private ISFXService _sfxService;

		public AvailableDiscoveries(
			IWellKnownQualityProvider wellKnownQualityProvider, 
			IStoryletController storyletController, 
			IPlayerInput playerInput, 
			IInteractionPrompt interactionPrompt, 
			ICharacterService characterService, 
			IEventRepository eventRepository, 
			IGameState gameState, 
			ILogger logger,
			IQualityRepository qualityRepository,
			IStoryFormatter storyFormatter,
			ILocomotiveService locomotiveService,
			IRandomUtility randomUtility,
			IAgentService agentService,
			IOnScreenMessageService onScreenMessageService,
			IChartController chartController,
			IConfiguration configuration)
		{
			_qualityRepository = qualityRepository;
			_storyFormatter = storyFormatter;
			_locomotiveService = locomotiveService;
			_randomUtility = randomUtility;
			_chartController = chartController;
			_configuration = configuration;
			_agentService = agentService;
			_onScreenMessageService = onScreenMessageService;
			_wellKnownQualityProvider = wellKnownQualityProvider;
			_storyletController = storyletController;
			_playerInput = playerInput;
			_interactionPrompt = interactionPrompt;
			_characterService = characterService;
			_eventRepository = eventRepository;
			_gameState = gameState;
			_logger = logger;
		}

		/// <summary>
		/// The setter replaces the list object, so anyone still holding the old list no longer sees
		/// later changes.
		/// </summary>
		List<KeyValuePair<DiscoveryBehaviour, int>> IAvailableDiscoveries.Discoveries
		{
			get { return Discoveries; }
			set { Discoveries = value; }
		}

		public DiscoveryBehaviour GetCurrentDiscoveryBehaviour()
		{
			return _currentDiscoveryBehaviour;
		}

		/// <summary>
		/// Unlike ClearDiscoveries, this swaps in a new list instead of emptying the existing one,
		/// and it reinitialises the prompt rather than hiding it.
		/// </summary>
		public void ResetDiscoveries()
		{
			this.Discoveries = new List<KeyValuePair<DiscoveryBehaviour, int>>();
			_interactionPrompt.Init(); // Reset prompt lock indicator
		}

		public void ClearDiscoveries()
		{
			this.Discoveries.Clear();
			_interactionPrompt.Hide();
		}

		/// <summary>
		/// Example: the first call returns true and latches. Later calls return false until one
		/// passes keyReleased true; that call unlatches but still returns false. The call after
		/// that returns true again.
		/// </summary>
		public bool CanInteract(bool keyReleased)
		{
			if (this._keyDown)
			{
				if (keyReleased) this._keyDown = false;
				return false;
			}
			else
			{
				this._keyDown = true;
				return true;
			}
		}

		public void SetKeyDownFalse()
		{
			_keyDown = false;
		}

		/// <summary>
		/// True only when the event repository returns an entry for the storylet id.
		/// </summary>
		public bool CheckDiscoveryEventExists(int storyletId, DiscoveryBehaviour discBehaviour)
		{
			var ev = _eventRepository.Get(storyletId);

			if (ev == null)
			{
				return false;
			}

			return true;
		}

		public void AddDiscovery(int storyletId, DiscoveryBehaviour discBehaviour)
		{
			this.Discoveries.Add(new KeyValuePair<DiscoveryBehaviour, int>(discBehaviour, storyletId));

			// Add appends, so this is the pair just added.
			var top = Discoveries.LastOrDefault();

			var keyName = _playerInput.ReturnReadableKeyname(ControlOption.Interact);

			List<PossessionPresentation> reqTexts = new List<PossessionPresentation>();
			var allQreqsMet = true;

			foreach (var qreq in discBehaviour.qualityRequirements)
			{
				var asQreq = qreq.AsQRequirement();
				// AsQRequirement gives a quality that carries only its Id, so the repository
				// quality is attached here for both the check and the displayed name.
				asQreq.AssociatedQuality = _qualityRepository.Get(qreq.QualityId);

				if (!asQreq.SatifiesRequirements(_characterService.CurrentCharacter))
				{
					allQreqsMet = false;

					var possession = new BaseQPossession();
					possession.AssociatedQuality = asQreq.AssociatedQuality;
					// The prompt shows the requirement's stored MinLevel as the needed level,
					// labelled with the quality name.
					possession.Level = qreq.MinLevel;

					var info = new PossessionPresentation(possession, _characterService.CurrentCharacter, _storyFormatter );

					info.LevelDescription = possession.AssociatedQuality.Name;
					reqTexts.Add(info);
				}
			} 

			var interactVerb = top.Key.InteractVerb;

			// An empty verb falls back to the enum Description, e.g. BreakOpen gives "Break Open".
			if (interactVerb == string.Empty)
				interactVerb = DiscoveryInteraction.GetHumanReadableName(top.Key.InteractionType);

			// The prompt is locked if any requirement fails, and unlocked otherwise.
			_interactionPrompt.SetLocked(!allQreqsMet);

			// With a gamepad active, the key label is always "Y", whatever the keyboard binding
			// is.
			if (_gameState.GamepadActive.Value == true)
			{
				keyName = "Y";
			}

			// Example: verb "Loot" with a gamepad gives "Loot [Y]", followed by the list of unmet
			// requirements.
			_interactionPrompt.Show(interactVerb + " [" + keyName + "]", reqTexts);
		}

		public void RemoveDiscovery(KeyValuePair<DiscoveryBehaviour, int> discovery)
		{
			// KeyValuePair equality compares both behaviour and storylet id, and only the first
			// match is removed.
			this.Discoveries.Remove(discovery);

			// When entries remain, the prompt is re-shown for the new top without a requirement
			// list, and its locked state is left as it was.
			if (this.Discoveries.Count < 1) _interactionPrompt.Hide();
			else
			{
				var keyName = _playerInput.ReturnReadableKeyname(ControlOption.Interact);
				var top = Discoveries.LastOrDefault();
				var interactVerb = top.Key.InteractVerb;
				if (interactVerb == string.Empty)
					interactVerb = DiscoveryInteraction.GetHumanReadableName(top.Key.InteractionType);

				if (_gameState.GamepadActive.Value == true)
				{
					keyName = "Y";
				}

				_interactionPrompt.Show(interactVerb + " [" + keyName + "]");
			}
		}

		public void ShouldWeRemovePrompt()
		{
			// Hides the prompt only when exactly one entry remains; the list itself is not
			// changed.
			if (Discoveries.Count == 1) _interactionPrompt.Hide();
		}

		public void InteractWith()
		{
			// In any of these states the call returns with nothing changed.
			if (_gameState.InJettisonModal.Value  
				|| _gameState.InChart 
				|| _gameState.InDebugScreen 
				|| _gameState.IsDocked.Value
				|| _gameState.InModal 
				|| _gameState.TimeStopped)
			{
				return;
			}

			if (this.Discoveries.Count == 0)
			{
				return;
			}

			var top = Discoveries.LastOrDefault();
			_currentDiscoveryBehaviour = top.Key;
			
			// This runs before the requirement check, so it happens even when the interaction is
			// then refused.
			_chartController.ScoutClearTransient(_currentDiscoveryBehaviour);

			// A failing requirement plays the unavailable sound and returns, leaving the discovery
			// in the list and the prompt shown.
			if (top.Key.qualityRequirements.Any(x => x.AsQRequirement().SatifiesRequirements(_characterService.CurrentCharacter) == false))
			{
				_sfxService.Play(_sfxService.SFXList.ActionUnavailable);
				return;
			}

			if (!top.Key.Persists)
			{
				top.Key.BeenUsed = true;
			}

			top.Key.PlayInteractionSound();

			// Removal happens before any effects, so the prompt moves on to the next entry at
			// once. Dockable or persisting discoveries stay in the list.
			if (!top.Key.IsDockableDiscovery && !top.Key.Persists) RemoveDiscovery(top);
			
			if (top.Key.InteractionType == DiscoveryInteraction.Type.Loot) top.Key.HandleDestruction();

			// Each pre-content effect sets its quality to a random explicit level from the
			// effect's range, before the storylet or awards are applied.
			foreach (var preEffect in top.Key.PreContentEffects)
			{
				var level = _randomUtility.WithinRange(preEffect.MinLevel, preEffect.MaxLevel + 1);
				_characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_qualityRepository.Get(preEffect.QualityId), level);
			}

			// The effects of this Discovery are applied once the harvest animation has finished.
			if (top.Key.AnimationManager != null) top.Key.AnimationManager.TriggerHarvest(ApplyEffects, top);
			else ApplyEffects(top);
		}

		/// <summary>
		/// A StoryletId of -1 selects the award path; any other value opens a storylet.
		/// </summary>
		public void ApplyEffects(KeyValuePair<DiscoveryBehaviour, int> discovery)
		{
			if (discovery.Key.StoryletId != -1) // this discovery refers to a storylet
			{
				// There is an associated storylet.
				GoToLastAvailableStoryletId(discovery);
			}
			else // We need to apply some effects!
			{
				// Each award group is wrapped with its inspector weighting for weighted selection.
				var possibilities = discovery.Key.AwardQualities.Select(x => new Weighted<AwardGroup>(x.Weighting, x));
				AwardGroup awardGroup = null;
				
				IEnumerable<IWeighted<AwardGroup>> possibleAwards;
				
				_logger.Log($"Player Hull: {_characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.Hull()].EffectiveLevel} MaxHull {_characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.MaxHull()].EffectiveLevel}");
				
				// At full hull, every group containing a hull award is excluded. If that leaves no
				// candidate and no group is returned, the null check below skips all awarding.
				if (_characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.Hull()].EffectiveLevel == _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.MaxHull()].EffectiveLevel) 
				{
					possibleAwards = possibilities.Cast<IWeighted<AwardGroup>>().Where(x=>x.Item.AwardQualities.All(y=>y.QualityId != _wellKnownQualityProvider.Hull().Id));
					_logger.Log("Trying Hull + Found");
				}
				else
				{
					possibleAwards = possibilities.Cast<IWeighted<AwardGroup>>(); 
				}

				awardGroup = _randomUtility.GetByRandomWeighted(possibleAwards);

				// The award's index within the group is passed to each notification.
				var i = 0;
				if (awardGroup != null)
				{
					foreach (var aq in awardGroup.AwardQualities)
					{
						var quality = _qualityRepository.Get(aq.QualityId);
						var ammount = aq.Ammount;
						
						
						if (quality == _wellKnownQualityProvider.Hull())
						{
							// The free hull space; e.g. MaxHull 20, Hull 15 and an award of 8
							// gives 5.
							var freeHullSpace = _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.MaxHull()].EffectiveLevel - _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.Hull()].EffectiveLevel; //We can only hold the max Hull, so we work out 
							//an amount that won't exceed it 

							ammount = Mathf.Min(freeHullSpace, ammount);
						}

						// The notification shows the amount after the hull cap, the same amount
						// that is granted.
						_locomotiveService.PlayerActor.ShowQualityNotification(quality, ammount, i);
						_characterService.CurrentCharacter.AcquireQuality(_qualityRepository.Get(aq.QualityId), ammount);
						i++;
					}

					// For each agent prefab, up to SpawnPlacementAttempts random points within
					// SpawnRadius of the discovery are tried. A point is accepted when no
					// non-trigger collider lies within radius 10 of it. If every attempt fails,
					// that agent is not spawned; e.g. with 5 attempts, at most 5 overlap checks
					// are made per agent.
					foreach (GameObject agent in awardGroup.AgentsToSpawn)
					{
						int count = 0;
						bool found = false;
						while (count < _configuration.SpawnPlacementAttempts && !found)
						{
							Vector3 spawningPos = discovery.Key.transform.position + UnityEngine.Random.insideUnitSphere * awardGroup.SpawnRadius;
							
							var scanningForSpace = Physics2D.OverlapCircleAll(new Vector2(spawningPos.x, spawningPos.y),
								10);
							var tempFoundSpace = true;

							foreach (var c in scanningForSpace)
							{
								if (!c.isTrigger)
								{
									tempFoundSpace = false;
								}
							}

							if (tempFoundSpace)
							{
								// We found somewhere to spawn the agent
								found = true;

								AgentController newAgent = _agentService.Instantiate(agent, spawningPos, discovery.Key.SceneBehaviour, string.Empty);
								// The spawned agent starts with wrath toward the player, with
								// InitalPlayerWrath passed as both arguments.
								newAgent.GetWrathBehaviour().AddWrath(_locomotiveService.PlayerActor.gameObject, awardGroup.InitalPlayerWrath, awardGroup.InitalPlayerWrath);
							}
							else
							{
								count++;
							}
						}
					}

					// The ambient message is shown only when it is not empty.
					if (!awardGroup.AmbientMessage.IsEmpty())
						_onScreenMessageService.Display(awardGroup.AmbientMessage);
				}
			}
		}

		public void GoToLastAvailableStoryletId(KeyValuePair<DiscoveryBehaviour, int> discovery)
		{
			// Uses the storylet id stored in the pair's Value at AddDiscovery, not the behaviour's
			// StoryletId.
			_storyletController.GoToDiscoveryMustEvent(discovery.Value);
		}
	}
}
