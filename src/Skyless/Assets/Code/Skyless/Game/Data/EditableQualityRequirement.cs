/*
 * An inspector-editable quality requirement that stores optional minimum and maximum levels as
 * plain ints, with -1 meaning no bound. AsQRequirement converts it to a BaseQRequirement with
 * nullable bounds. The inspector dropdown and the Set Target Quality button both read the quality
 * list from EditorController.GetQualities.
 */
using System;
using System.Linq;
using Priderel.Core.QAssoc.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.Interfaces;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	[System.Serializable]
	public class EditableQualityRequirement
	{
		[ValueDropdown("ValuesFunction")]
		public int QualityId;
		public int MinLevel;
		public int MaxLevel;
		[InlineButton("SetQReqById", "Set Target Quality")]
		 [Tooltip("This will set the QReq to the Quality matching the Id.")]
		public int TargetId;

		public EditableQualityRequirement(int qualityId, int? minLevel, int? maxLevel)
		{
			this.QualityId = qualityId;
			this.MinLevel = EditableQualityRequirement.Denormalise(minLevel);
			this.MaxLevel = EditableQualityRequirement.Denormalise(maxLevel);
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

		/// <summary>
		/// The quality built here carries only its Id; callers that need its name or other data
		/// must attach the repository quality, as AddDiscovery does.
		/// </summary>
		public BaseQRequirement AsQRequirement()
		{
			return new BaseQRequirement
			{
				AssociatedQuality = new global::Priderel.Core.Quality
				{
					Id = QualityId
				},
				MinLevel = EditableQualityRequirement.Normalise(MinLevel),
				MaxLevel = EditableQualityRequirement.Normalise(MaxLevel)
			};
		}

		/// <summary>
		/// Null becomes -1, and other values lose their sign, e.g. 5 and -5 both give 5. Normalise
		/// reverses this: a stored -1 reads back as no bound, and any other negative is read as its
		/// absolute value.
		/// </summary>
		public static int Denormalise(int? theInt)
		{
			if (theInt == null)
				return -1;

			return Math.Abs((int) theInt);
		}

		public static int? Normalise(int theInt)
		{
			if (theInt == -1)
				return null;

			return Math.Abs(theInt);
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
