using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;

namespace Skyless.Assets.Code.Skyless.Game.Messages
{ 
    /// <summary>
    /// Ambient message pool. Selection happens in two stages: first a weighted pick of one
    /// collection, then that collection chooses its own message.
    /// </summary>
    [System.Serializable]
    public class AmbientMessageHandler 
    {
        public List<MessageCollection> MessageCollection;

        /// <summary>
        /// Returns one message from the collections the current character is open for, or
        /// string.Empty when none qualify.
        /// </summary>
        public string ReturnWeightedMessage(IRandomUtility randomUtility, ICharacterService characterService)
        {
            var toCheck = MessageCollection.Where(x => x.OpenFor(characterService.CurrentCharacter)).ToList();
            // Dominance only matters among collections that are already open. A closed dominant
            // collection does not suppress anything.
            var toCheckWithDominance = toCheck.Where(x => x.Dominant).ToList();
	        
	        // If any open collection is dominant, the non-dominant ones are excluded entirely, not
	        // merely down-weighted.
	        if (toCheckWithDominance.Count > 0)
            {
                var dominantCollectionsWeighted = toCheckWithDominance.Select(x => new Weighted<MessageCollection>(x.Weighting, x));
		        
                var resultWithDominance = randomUtility.GetByRandomWeighted(dominantCollectionsWeighted.Cast<IWeighted<MessageCollection>>());
                return resultWithDominance.ReturnRandomMessage(randomUtility);
            }
	       
            //if we don't pass our check for dominance, control normal weighting
            var collectionsWeighted = toCheck.Select(x => new Weighted<MessageCollection>(x.Weighting, x)).ToList();

            // The dominant branch has already returned, so this list is empty only when no
            // collection is open for the character.
            if (!collectionsWeighted.Any())
            {
                //don't want to attempt to go further if no messages are enabled
                return string.Empty;
            }

            //use the weighted list to get a single collection which contains the message
            var result = randomUtility.GetByRandomWeighted(collectionsWeighted.Cast<IWeighted<MessageCollection>>());
            return result.ReturnRandomMessage(randomUtility);
        }

        /// <summary>
        /// Like ReturnWeightedMessage, but limited to collections that require qToCheck. Dominance
        /// is not considered here.
        /// </summary>
        public string ReturnWeightedMessageForQuality(IRandomUtility randomUtility, ICharacterService characterService, Quality qToCheck)
        {
            string returnValue = string.Empty;
            
            //just return nothing
            if (MessageCollection == null || MessageCollection.Count == 0) return returnValue;
            
            // A collection qualifies when any one of its required qualities has the same Id as
            // qToCheck, even if it also requires other qualities.
            var toCheck = MessageCollection.Where(x => x.QualitiesRequired.Any(y => y.QualityId == qToCheck.Id)).ToList();
            // Of those, only the collections open for the current character are kept.
            var openCollections = toCheck.Where(x => x.OpenFor(characterService.CurrentCharacter)).ToList();
	        
	        if (openCollections.Count > 0)
	        {
	            //there are available choices, return a weighted one of these
	            var weighted = openCollections.Select(x => new Weighted<MessageCollection>(x.Weighting, x));
	            returnValue = randomUtility.GetByRandomWeighted(weighted.Cast<IWeighted<MessageCollection>>()).ReturnRandomMessage(randomUtility);
	        }
	        // This is string.Empty when no matching collection is open, so callers must handle an
	        // empty message.
	        return returnValue;
        }
    }
}
