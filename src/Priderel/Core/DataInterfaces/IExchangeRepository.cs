using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The exchanges of the content (with their shops), by id; Get returns null for an unknown id.
    /// </summary>
    public interface IExchangeRepository
    {
        Exchange Get(int id);
        IList<Exchange> GetAll();
    }
}
