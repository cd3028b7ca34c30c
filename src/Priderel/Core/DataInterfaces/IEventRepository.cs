using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The storylets of the content. GetAll returns the root events; Get finds any event by id,
    /// root or reached through a branch, and returns null for an unknown id.
    /// </summary>
    public interface IEventRepository
    {
        Event Get(int id);
        IList<Event> GetAll();
    }
}
