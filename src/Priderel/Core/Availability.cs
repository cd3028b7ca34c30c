namespace Priderel.Core
{
    /// <summary>
    /// One line of a shop: Quality bought for Cost or sold for SellPrice, paid in
    /// PurchaseQuality. A price of 0 means the shop does not trade that way.
    /// </summary>
    public class Availability : Entity
    {
        public virtual Quality Quality { get; set; }

        public virtual Quality PurchaseQuality { get; set; }

        public virtual int Cost { get; set; }

        public virtual int SellPrice { get; set; }
    }
}
