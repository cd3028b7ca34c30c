/*
 * Holds a list of quality requirements, each with optional minimum and maximum levels, and checks
 * possessors against them. Adding, removing and the open check all delegate to list extension
 * methods. Serialize and the repository constructor convert requirements to and from id-based
 * SerializableQReq records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core.QAssoc
{
    [Serializable]
    public class RequiresQualities : IRequiresQualities
    {
        public RequiresQualities()
        {
            QualitiesRequired = new List<BaseQRequirement>();
        }

        public RequiresQualities(IEnumerable<SerializableQReq> serializableQReqs, IQualityRepository qualityRepository)
            : this() 
        {
            // A null list leaves an empty requirement set rather than failing.
            if (serializableQReqs == null)
                return;

            foreach (var serializableQReq in serializableQReqs)
            {
                // Each record's id is resolved through the repository, and the returned quality is
                // added with that record's levels.
                var quality = qualityRepository.Get(serializableQReq.QualityId);
                AddQualityRequired(quality, serializableQReq.MinLevel, serializableQReq.MaxLevel);
            }
        }

        public IList<BaseQRequirement> QualitiesRequired { get; set; }

        /// <summary>
        /// The interface sees the same list, exposed as an IEnumerable.
        /// </summary>
        IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired
        {
            get { return QualitiesRequired; }
        }

        public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
        {
            QualitiesRequired.RequireQuality(q, minLevel, maxLevel);
        }

        public void RemoveQualityRequired(Quality q)
        {
            QualitiesRequired.RemoveQualityRequirement(q);
        }

        public bool OpenFor(IPossessesQualities c)
        {
            return QualitiesRequired.OpenFor(c);
        }

        public SerializableQReq[] Serialize()
        {
            // Null MinLevel or MaxLevel values pass through unchanged, so the repository
            // constructor can rebuild the same ranges.
            return QualitiesRequired.Select(x => new SerializableQReq { QualityId = x.AssociatedQuality.Id, MinLevel = x.MinLevel, MaxLevel = x.MaxLevel}).ToArray();
        }
    }

    [Serializable]
    public class SerializableQReq
    {
        public int QualityId;
        public int? MinLevel;
        public int? MaxLevel;
    }
}
