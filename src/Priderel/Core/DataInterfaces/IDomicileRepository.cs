using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The domiciles of the content, by id; Get returns null for an unknown id.
    /// </summary>
    public interface IDomicileRepository
    {
        Domicile Get(int id);
        IList<Domicile> GetAll();
    }
}
