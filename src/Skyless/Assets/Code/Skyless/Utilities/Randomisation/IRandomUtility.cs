using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
    /// <summary>
    /// Declares random helpers: taking one list item, shuffling a sequence, picking by weight, and
    /// ints, floats, bools and percents, including int and float overloads of WithinRange.
    /// </summary>
    public interface IRandomUtility
    {
        T RandomTake<T>(IList<T> list);

        IEnumerable<T> OrderByRandom<T>(IEnumerable<T> items);

        /// <summary>
        /// T must be a reference type, and each item is supplied with its weight through IWeighted.
        /// </summary>
        T GetByRandomWeighted<T>(IEnumerable<IWeighted<T>> items) where T : class;

        int RandomInt(int range);

        bool RandomBool();

        int RandomPercent();

        float RandomFloat();

        int WithinRange(int min, int max);

        float WithinRange(float min, float max);
    }
}
