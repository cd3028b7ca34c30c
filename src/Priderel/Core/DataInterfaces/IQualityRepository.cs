namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// Looks qualities up by id or by name; both return null for an unknown quality.
    /// </summary>
    public interface IQualityRepository
    {
        Quality Get(int id);
        Quality GetByName(string name);
    }
}
