using Priderel.Core.Interfaces;
using Priderel.Core.ExtensionMethods;
using Priderel.Interfaces.Enums;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace Priderel.Core
{
	/// <summary>
	/// A Deck is a set of storylets from which cards are selected.
	/// </summary>
	public class Deck : Entity, IWorldContained
	{
		/// <summary>
		/// A deck held within a world; Ordering is a stored sort key.
		/// </summary>
		public Deck()
		{
		}

		#region Properties

		public virtual World World { get; set; }

        public virtual string Name { get; set; }

        public virtual string ImageName { get; set; }

        public virtual int Ordering { get; set; }

        public virtual string Description { get; set; }

        /// <summary>
        /// Specifies how often this Deck should appear in the world
        /// </summary>
        public virtual Frequency Availability { get; set; }

        /// <summary>
        /// Specifies the number of cards that can be drawn at any one time
        /// </summary>
        public virtual int DrawSize { get; set; }
        /// <summary>
        /// DrawSize and MaxCards are plain stored values. Nothing here checks them against each
        /// other or against zero.
        /// </summary>
        public virtual int MaxCards { get; set; }
	    #endregion

	    
	}
}
