/*
 * Equipment component that links a game object to a quality and holds an editable list of quality
 * requirements. The interface view of that list converts each entry to a base requirement, and
 * OpenFor checks a quality holder against those converted requirements. The add and remove methods
 * match entries by quality id.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using global::Priderel.Core;
	using global::Priderel.Core.Interfaces;
	using global::Priderel.Core.QAssoc.Interfaces;
	using global::Priderel.Core.QAssocExtensions;
	using global::Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
	using UnityEngine;


    public class Equipment : MonoBehaviour, IQAssoc, IEquipment, IRequiresQualities
    {
		public int QualityId;
	    public Quality AssociatedQuality { get; set; }

		public List<EditableQualityRequirement> QualitiesRequired;

		public Equipment()
		{
			QualitiesRequired = new List<EditableQualityRequirement>();
		}


        IEnumerable<global::Priderel.Core.QAssoc.BaseClasses.BaseQRequirement> IRequiresQualities.QualitiesRequired { 
            // The projection is rebuilt on every read, so edits to QualitiesRequired show up at
            // once.
            get { return QualitiesRequired.Select(x => x.AsQRequirement()); } 
        }

        public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel) {

            // If an entry for this quality id exists, its bounds are overwritten through
            // Denormalise instead of a second entry being added. This keeps one entry per quality
            // for additions made here.
            var existing = QualitiesRequired.FirstOrDefault(x => x.QualityId == q.Id);
            if (existing == null) {
                QualitiesRequired.Add(new EditableQualityRequirement(q.Id, minLevel, maxLevel));
            } else {
                existing.MinLevel = EditableQualityRequirement.Denormalise(minLevel);
                existing.MaxLevel = EditableQualityRequirement.Denormalise(maxLevel);
            }
        }

        public void RemoveQualityRequired(Quality q) {
            // Only the first entry with the quality id is removed; nothing happens when none
            // matches.
            var existing = QualitiesRequired.FirstOrDefault(x => x.QualityId == q.Id);
            if (existing != null) {
                QualitiesRequired.Remove(existing);
            }
        }

		public bool OpenFor(IPossessesQualities c) {
			return ((IRequiresQualities) this).QualitiesRequired.OpenFor(c);
		}

        public GameObject GameObject {
            get
            {
                // If reading gameObject throws, the message is logged and null is returned instead
                // of the exception propagating.
                try
                {
                    return gameObject;
                }
                catch (Exception e)
                {
                    Debug.Log("Equipment Exception: " + e.Message);
                    return null;
                }
            }
        }
    }
}
