/*
 * Toggles character progression from a footer and filters an event's branches to the valid ones.
 */
using System.Collections.Generic;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ICharacterProgressionController : IController
    {
        void Toggle(IFooterController footer);
        IEnumerable<Branch> ReturnValidBranches(IEnumerable<Branch> eventBranches);
    }
}
