using System;
using System.Collections.Generic;
using System.IO;

namespace Skyless.Assets.Code.Priderel.Data
{
    /// <summary>
    /// Loads every content repository, either from the content files by slug (Initialise) or from
    /// readers over the resources named by ReturnRespositorySlugs (InitialiseForResources). Ready
    /// is true once all are loaded; the callback, when given, runs then.
    /// </summary>
    public interface IRepositoryManager
    {
        bool Ready { get; }

        void Clear();

        void Initialise();

        void Initialise(Action onLoaded);

        IList<string> ReturnRespositorySlugs();

        void InitialiseForResources(Action onLoaded, Dictionary<string, BinaryReader> repositories);
    }
}
