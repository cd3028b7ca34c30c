/*
 * Applies bilateral effects for a primary character alongside a secondary one, and collects all
 * messages into a single result.
 */
using System.Collections.Generic;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocBilateralExtensions
    {
        public static CoreResultInfo EnactBilateralQEffects<T>(this IList<T> list, Character primary, Character secondary) where T : IQEffectBilateral     
		{
			// Starts unsuccessful, so an empty list, or one where every effect fails the primary's
			// range checks, returns Success false.
			var result = new CoreResultInfo(false);

			foreach (var qEffect in list)
			{

				if (!qEffect.PossessorSatisfiesQualityRanges(primary, ref result)) continue;

				var qEffectWithRelationship = qEffect as IQEffectWithRelationship;
				// Relationship-capable qualities take precedence over mirroring, and each effect
				// follows one route only. Only the plain route below sets Success itself.
				if (qEffectWithRelationship != null && qEffectWithRelationship.AssociatedQuality.RelationshipCapable)
				{
					qEffectWithRelationship.EnactRelationshipQualityEffect(primary, secondary, ref result);
					continue;
				}

				var qEffectWithMirroring = qEffect as IQEffectWithMirroring;
				if (qEffectWithMirroring != null && qEffectWithMirroring.Mirroring)
				{
					qEffectWithMirroring.MirrorQualityEffect(primary, secondary, ref result);
					continue;
				}

				result.AddMessage(primary.EnactQEffect(qEffect));
				result.Success = true;
			}
			return result;
		}
	}
}
