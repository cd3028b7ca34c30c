using System.Collections.Generic;
using Newtonsoft.Json;
using Priderel.Core.QAssoc;

namespace Priderel.Core
{
    /// <summary>
    /// A shop of an exchange: what it buys and sells, open to characters meeting its
    /// requirements.
    /// </summary>
    public class Shop : EntityWithName
    {
        public Shop()
        {
            Availabilities = new List<Availability>();
            QualitiesRequired = new List<ShopQRequirement>();
        }

        public virtual string Description { get; set; }

        public virtual string Image { get; set; }

        /// <summary>
        /// Sort key for listing the shops of a setting (equal keys keep the content's order).
        /// </summary>
        public virtual int Ordering { get; set; }

        public virtual IList<Availability> Availabilities { get; set; }

        public virtual IList<ShopQRequirement> QualitiesRequired { get; set; }

        [JsonIgnore]
        public virtual Exchange Exchange { get; set; }

        /// <summary>
        /// The ambient art behind the shop: its exchange's image (null when it has none).
        /// </summary>
        public virtual string GetAmbientShopIcon()
        {
            return Exchange == null ? null : Exchange.Image;
        }
    }
}
