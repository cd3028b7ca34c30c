using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Declares saving for the same nine entity kinds the deserialization service loads. Each save
    /// takes a slug and any IEnumerable of that kind.
    /// </summary>
    public interface ISerializationService
    {
        string FileExtension { get; }

        void SerializeQualities(string slug, IEnumerable<Quality> qualities);

        void SerializeAreas(string slug, IEnumerable<Area> areas);

        void SerializeEvents(string slug, IEnumerable<Event> events);

        void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges);

        void SerializePersonae(string slug, IEnumerable<Persona> personae);

        void SerializeSettings(string slug, IEnumerable<Setting> settings);

        void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles);

        void SerializeProspects(string slug, IEnumerable<Prospect> prospects);

        void SerializeBargains(string slug, IEnumerable<Bargain> bargains);
    }
}
