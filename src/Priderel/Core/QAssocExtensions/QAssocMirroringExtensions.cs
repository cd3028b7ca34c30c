using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocMirroringExtensions
    {
		public static void MirrorQualityEffect<T>(this T mirroredQEffect, IPossessesQualities primary, IPossessesQualities secondary, ref CoreResultInfo result) where T : IQEffectWithMirroring
		{
			// Effects that set an exact value are never mirrored.
			if (mirroredQEffect.SetToExactly.HasValue)
				return;

			// Determine which level to mirror
			var change = Math.Min(mirroredQEffect.Level, secondary.GetEffectiveQualityLevel(mirroredQEffect.AssociatedQuality));

			if (change <= 0)
				return; // nothing to change

			// Create an effect applying to the initiator, relocating the secondary's qualities to the initiator
			var effect = new BaseQEffect {AssociatedQuality = mirroredQEffect.AssociatedQuality, Level = change, OnlyIfAtLeast = mirroredQEffect.OnlyIfAtLeast, OnlyIfNoMoreThan = mirroredQEffect.OnlyIfNoMoreThan};

			// check if affects secondary, if it does check it can be affected
			var secondarySatreqResult = new CoreResultInfo();
			// The secondary's ranges are checked before anything is enacted, so a failure leaves
			// both characters unchanged.
			if (mirroredQEffect.Mirroring && !mirroredQEffect.PossessorSatisfiesQualityRanges(secondary, ref secondarySatreqResult))
				return;

			result.Success = true;
			result.AddMessage(primary.EnactQEffect(effect));

			// Mirror the opposite effect on the secondary
			if (mirroredQEffect.Mirroring)
			{
				// The secondary's change uses the same capped change the primary gained:
				// a capped change of 5 gives -5 here.
				var secondaryEffect = new BaseQEffect { AssociatedQuality = mirroredQEffect.AssociatedQuality, Level = -change, OnlyIfAtLeast = mirroredQEffect.OnlyIfAtLeast, OnlyIfNoMoreThan = mirroredQEffect.OnlyIfNoMoreThan };

				result.AddSecondaryMessage(secondary.EnactQEffect(secondaryEffect));
			}
		}

        /// <summary>
        /// Matches on the quality reference and updates the existing entry in place, so list
        /// position and identity are kept and the list never holds two entries for one quality.
        /// </summary>
        public static void SpecifyMirroredQualityEffect<T>(this IList<T> list, T qEffect) where T : class, IQEffectWithMirroring, new()
        {
            var existingQEffect = list.FirstOrDefault(x => x.AssociatedQuality == qEffect.AssociatedQuality);
            if (existingQEffect == null)
            {
                list.Add(qEffect);
                return;
            }

			existingQEffect.SetToExactlyAdvanced = qEffect.SetToExactlyAdvanced;
			existingQEffect.ChangeByAdvanced = qEffect.ChangeByAdvanced;
			existingQEffect.AssociatedQuality = qEffect.AssociatedQuality;
			existingQEffect.CompletionMessage = qEffect.CompletionMessage;
            existingQEffect.TargetLevel = qEffect.TargetLevel;
            existingQEffect.Level = qEffect.Level;
            existingQEffect.Mirroring = qEffect.Mirroring;
            existingQEffect.OnlyIfAtLeast = qEffect.OnlyIfAtLeast;
            existingQEffect.OnlyIfNoMoreThan = qEffect.OnlyIfNoMoreThan;
            existingQEffect.SetToExactly = qEffect.SetToExactly;
	    }        
    }
}
