using System;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
	public class PossessionChange
	{
		/// <summary>
		/// A missing before or after side is replaced by an empty possession of the effect's
		/// quality. This lets a quality that is gained or lost be compared against default values.
		/// </summary>
		public PossessionChange(IQPossession before, IQPossession after, IQEffect qEffect)
		{
			Before = before ?? new BaseQPossession { AssociatedQuality = qEffect.AssociatedQuality };
			After = after ?? new BaseQPossession { AssociatedQuality = qEffect.AssociatedQuality };

			// The qualities are compared by reference, and the check is skipped when either side
			// has no quality.
			if (Before.AssociatedQuality != null && After.AssociatedQuality != null && Before.AssociatedQuality != After.AssociatedQuality)
				throw new ArgumentException("before and after should have the same quality");

			AssociatedQuality = After.AssociatedQuality;
			// Before level 3 and after level 5 give a LevelChange of 2.
			LevelChange = After.Level - Before.Level;
			XPBefore = Before.XP;
			XPChange = After.XP - Before.XP;
			Priority = qEffect.GetPriority(After.Level);
		}

		#region Fields

        public int LevelChange { get; set; }
        public int XPBefore { get; set; }
        public int XPChange { get; set; }
		public Quality AssociatedQuality { get; set; }
		public IQPossession Before { get; set; }
		public IQPossession After { get; set; }
		#endregion

        #region Properties
        /// <summary>
        /// Whether the level of the <see cref="Quality"/> in the <see cref="After"/> <see cref="IQPossession"/> 
        /// is greater than the level of the <see cref="Quality"/> int the <see cref="Before"/> <see cref="IQPossession"/>
        /// </summary>
        public bool LevelChanged
        {
            // This is true only for an increase; a drop in level leaves it false.
            get { return LevelChange > 0; }
        }

        /// <summary>
        /// Are there neither level nor XP changes?
        /// </summary>
        public bool IsEqual
        {
            get { return LevelChange == 0 && XPChange == 0; }
        }

        /// <summary>
        /// Are there positive level or XP changes?
        /// </summary>
        public bool IsPositive
        {
            // The level change decides first, and XP counts only when the level is unchanged, so
            // +1 level with -50 XP is positive.
            get { return LevelChange > 0 || (LevelChange == 0 && XPChange > 0); }
        }

        /// <summary>
        /// Are there negative level or XP changes?
        /// </summary>
        public bool IsNegative
        {
            get { return LevelChange < 0 || (LevelChange == 0 && XPChange < 0); }
        }

		public int Priority { get; set; }
		#endregion
	}
}
