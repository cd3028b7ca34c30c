/*
 * Joins serialization and deserialization in one service and adds a generic load by slug for any
 * Entity type. The FileExtension property declared by both base interfaces can be implemented
 * once.
 */
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    public interface IJsonSerializationService : ISerializationService, IDeserializationService
    {
        IList<T> DeserializeEntitiesFromStream<T>(string slug) where T : Entity;
    }
}
