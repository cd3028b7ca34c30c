namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The personae of the content, by id; Get returns null for an unknown id.
    /// </summary>
    public interface IPersonaRepository
    {
        Persona Get(int id);
    }
}
