/*
 * Models an outfit as a named set of items belonging to a character. Each item links a Quality
 * under a Category and points back to its outfit. Selected flags the outfit.
 */
using Priderel.Interfaces.Enums;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System.Collections.Generic;

namespace Priderel.Core
{
    public class OutfitItem : Entity
    {
        public OutfitItem()
        {
        }

        #region Properties

        public virtual Category Category { get; set; }

        public virtual Quality Quality { get; set; }
        public virtual Outfit Outfit { get; set; }


        #endregion
    }

    public class Outfit : EntityWithName
	{
		public Outfit()
		{
			// Items starts as an empty list, so callers can add to it without a null check.
			Items = new List<OutfitItem>();
		}

		#region Properties

		public virtual Character Character { get; set; }

		public virtual IList<OutfitItem> Items { get; set; }

		public virtual bool Selected { get; set; }
		#endregion

	}
}
