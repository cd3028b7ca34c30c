using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The prospects of the content.
    /// </summary>
    public interface IProspectRepository
    {
        IList<Prospect> GetAll();
    }
}
