namespace Priderel.Core.Interfaces
{
    public interface IWorldContained
    {
        World World { get; }
    }
}
