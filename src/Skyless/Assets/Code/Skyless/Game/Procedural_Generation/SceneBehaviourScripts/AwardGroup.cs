/*
 * Defines the award groups a discovery chooses among by weight, and the quality-amount pairs they
 * grant. AwardGroup implements IWeighted over itself, so groups can go straight into weighted
 * random selection, with Weight taken from the inspector Weighting field (1 to 50).
 * EditableQuality has the same dropdown and id-lookup inspector helpers as
 * EditableQualityRequirement, but holds an amount instead of level bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
	[Serializable]
	public class AwardGroup : IWeighted<AwardGroup>
	{
		public List<GameObject> AgentsToSpawn;

		[ShowIf("SpawnAgents")]
		public float SpawnRadius;
		[ShowIf("SpawnAgents")]
		public int InitalPlayerWrath;

		[Title("")]
		[Range(1, 50)]
		public int Weighting = 1;
		public List<EditableQuality> AwardQualities = new List<EditableQuality>();
		public string AmbientMessage = string.Empty;

		public int Weight => Weighting;
		public AwardGroup Item => this;
		
		
		/// <summary>
		/// Drives the ShowIf attributes, so SpawnRadius and InitalPlayerWrath appear in the
		/// inspector only when at least one agent prefab is listed.
		/// </summary>
		private bool SpawnAgents()
		{
			return AgentsToSpawn.Count != 0;
		}
	}
}

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	[Serializable]
	public class EditableQuality
	{
		[ValueDropdown("ValuesFunction")]
		public int QualityId;
		/// <summary>
		/// The quantity granted; for the hull quality, ApplyEffects caps it at the free hull space.
		/// </summary>
		public int Ammount;
		[InlineButton("SetQReqById", "Set Target Quality")]
		[Tooltip("This will set the QReq to the Quality matching the Id.")]
		public int TargetId;

		public EditableQuality(int qualityId, int ammount)
		{
			QualityId = qualityId;
			Ammount = ammount;
		}

		void SetQReqById()
		{
			var _qualities = EditorController.GetQualities();

			if (_qualities.Keys.Contains(TargetId))
			{
				QualityId = TargetId;
			}
			else
			{
				Debug.Log("No Quality matching that Id was found!");
			}
		}

		private ValueDropdownList<int> ValuesFunction()
		{
			var _qualities = EditorController.GetQualities();

			ValueDropdownList<int> valuesList = new ValueDropdownList<int>();

			foreach (var item in _qualities)
			{
				valuesList.Add(item.Value, item.Key);
			}

			return valuesList;
		}
	}
}
