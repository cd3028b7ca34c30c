namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The settings of the content, by id; Get returns null for an unknown id.
    /// </summary>
    public interface ISettingRepository
    {
        Setting Get(int id);
    }
}
