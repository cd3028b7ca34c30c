namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
    /// <summary>
    /// Pairs an item with an int weight, as consumed by IRandomUtility.GetByRandomWeighted.
    /// </summary>
    public interface IWeighted<T>
    {
        int Weight { get; }

        T Item { get; }
    }
}
