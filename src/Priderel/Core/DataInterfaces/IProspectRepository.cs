using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The prospects of the content, by id; Get returns null for an unknown id.
    /// </summary>
    public interface IProspectRepository
    {
        Prospect Get(int id);
        IList<Prospect> GetAll();
    }
}
