using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Priderel.Core
{
    /// <summary>
    /// A market: the shops of one or more settings. Image is its ambient art.
    /// </summary>
    public class Exchange : EntityWithName
    {
        public Exchange()
        {
            Shops = new List<Shop>();
        }

        public virtual string Image { get; set; }

        public virtual IList<Shop> Shops { get; set; }

        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (Shops == null)
                Shops = new List<Shop>();
            foreach (var shop in Shops)
                shop.Exchange = this;
        }
    }
}
