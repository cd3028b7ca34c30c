using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocEnactExtensions
    {
        /// <summary>
        /// Enacts each effect in order on the possessor. The result succeeds when at least one
        /// effect changed something, and holds one message per change.
        /// </summary>
        public static CoreResultInfo EnactQualityEffects<T>(this IEnumerable<T> effects, IPossessesQualities possessor) where T : IQEffect
        {
            var result = new CoreResultInfo(false);
            if (effects == null)
                return result;
            foreach (var effect in effects)
            {
                var message = possessor.EnactQEffect(effect);
                if (message == null)
                    continue;
                result.AddMessage(message);
                result.Success = true;
            }
            return result;
        }
    }
}
