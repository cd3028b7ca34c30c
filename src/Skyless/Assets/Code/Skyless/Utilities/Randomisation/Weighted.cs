namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
    /// <summary>
    /// An item with the weight it is drawn by.
    /// </summary>
    public class Weighted<T> : IWeighted<T>
    {
        public Weighted(int weight, T item)
        {
            Weight = weight;
            Item = item;
        }

        public int Weight { get; private set; }
        public T Item { get; private set; }
    }
}
