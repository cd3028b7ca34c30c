using Priderel.Core.Result;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Declares one bulk conversion that reports its outcome as a Result.
    /// </summary>
    public interface IJsonToBinaryConverter
    {
        Result ConvertAll();
    }
}
