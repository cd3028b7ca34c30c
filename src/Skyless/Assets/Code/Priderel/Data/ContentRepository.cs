using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core;

namespace Skyless.Assets.Code.Priderel.Data
{
    /// <summary>
    /// The loaded entities of one content type, by id. Load replaces what was there; two entities
    /// with the same id are a content error.
    /// </summary>
    public class ContentRepository<T> where T : Entity
    {
        private readonly List<T> _all = new List<T>();
        private readonly Dictionary<int, T> _byId = new Dictionary<int, T>();

        public virtual T Get(int id)
        {
            T found;
            return _byId.TryGetValue(id, out found) ? found : null;
        }

        public IList<T> GetAll()
        {
            return _all.ToList();
        }

        public virtual void Load(IEnumerable<T> entities)
        {
            Clear();
            foreach (var entity in entities.Where(x => x != null))
            {
                _all.Add(entity);
                Index(entity);
            }
        }

        public virtual void Clear()
        {
            _all.Clear();
            _byId.Clear();
        }

        protected void Index(T entity)
        {
            if (_byId.ContainsKey(entity.Id))
            {
                throw new InvalidDataException(typeof(T).Name + " " + entity.Id + " appears twice in the content.");
            }
            _byId.Add(entity.Id, entity);
        }
    }
}
