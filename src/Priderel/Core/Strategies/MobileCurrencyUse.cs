/*
 * Carries a single settable NexUseLog reference and has no behaviour.
 */
namespace Priderel.Core.Strategies
{
    public class MobileCurrencyUse
    {
        public NexUseLog NexUseLog { get; set; }
    }
}
