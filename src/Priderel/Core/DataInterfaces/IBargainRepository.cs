using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The bargains of the content.
    /// </summary>
    public interface IBargainRepository
    {
        IList<Bargain> GetAll();
    }
}
