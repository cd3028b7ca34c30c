using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc;

namespace Skyless.Assets.Code.Priderel.Data
{
    /// <summary>
    /// The qualities of the content. Qualities point at other qualities (the slot an item goes
    /// into, what it enhances); once all are loaded those references are linked to the loaded
    /// qualities.
    /// </summary>
    public class QualityRepository : ContentRepository<Quality>, IQualityRepository
    {
        public override void Load(IEnumerable<Quality> entities)
        {
            base.Load(entities);
            foreach (var quality in GetAll())
            {
                if (quality.AssignToSlot != null)
                {
                    quality.AssignToSlot = Get(quality.AssignToSlot.Id) ?? quality.AssignToSlot;
                }
                foreach (var enhancement in quality.Enhancements ?? Enumerable.Empty<QEnhancement>())
                {
                    if (enhancement.AssociatedQuality != null)
                    {
                        enhancement.AssociatedQuality = Get(enhancement.AssociatedQuality.Id) ?? enhancement.AssociatedQuality;
                    }
                }
            }
        }

        public Quality GetByName(string name)
        {
            return GetAll().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.Ordinal));
        }
    }
}
