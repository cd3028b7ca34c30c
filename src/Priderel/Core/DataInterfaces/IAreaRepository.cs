namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The areas of the content, by id; Get returns null for an unknown id.
    /// </summary>
    public interface IAreaRepository
    {
        Area Get(int id);
    }
}
