using System.Collections.Generic;
using System.IO;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Declares loading for nine entity kinds. Each kind has two methods: one that reads by slug
    /// and one that reads from a BinaryReader, both returning an IList.
    /// </summary>
    public interface IDeserializationService
    {
        /// <summary>
        /// ISerializationService declares the same property, so a class implementing both can
        /// satisfy both with one member.
        /// </summary>
        string FileExtension { get; }

        IList<Quality> DeserializeQualities(string slug);

        IList<Quality> DeserializeQualitiesFromResources(BinaryReader br);

        IList<Area> DeserializeAreas(string slug);

        IList<Area> DeserializeAreasFromResources(BinaryReader br);

        IList<Event> DeserializeEvents(string slug);

        IList<Event> DeserializeEventsFromResources(BinaryReader br);

        IList<Exchange> DeserializeExchanges(string slug);

        IList<Exchange> DeserializeExchangesFromResources(BinaryReader br);

        IList<Persona> DeserializePersonae(string slug);

        IList<Persona> DeserializePersonaeFromResources(BinaryReader br);

        IList<Setting> DeserializeSettings(string slug);

        IList<Setting> DeserializeSettingsFromResources(BinaryReader br);

        IList<Domicile> DeserializeDomiciles(string slug);

        IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br);

        IList<Prospect> DeserializeProspects(string slug);

        IList<Prospect> DeserializeProspectsFromResources(BinaryReader br);

        IList<Bargain> DeserializeBargains(string slug);

        IList<Bargain> DeserializeBargainsFromResources(BinaryReader br);
    }
}
