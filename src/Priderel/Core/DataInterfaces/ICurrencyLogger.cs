using Priderel.Core.Result;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// Records currency spent; returns the log entry it stored.
    /// </summary>
    public interface ICurrencyLogger
    {
        NexUseLog LogCurrencyUse(CurrencyUsedMessage message);
    }
}
