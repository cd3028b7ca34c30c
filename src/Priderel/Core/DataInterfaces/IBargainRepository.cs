using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The bargains of the content, by id; Get returns null for an unknown id.
    /// </summary>
    public interface IBargainRepository
    {
        Bargain Get(int id);
        IList<Bargain> GetAll();
    }
}
