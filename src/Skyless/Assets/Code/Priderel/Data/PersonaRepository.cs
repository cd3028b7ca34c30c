/*
 * Holds the loaded personae by id, as the shared content repository does.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;

namespace Skyless.Assets.Code.Priderel.Data
{
    public class PersonaRepository : ContentRepository<Persona>, IPersonaRepository
    {
    }
}
