/*
 * Fills nine content repositories from a deserializer, either by slug name or from binary readers
 * keyed by the same slugs, and reports completion through Ready and an optional callback. Both
 * Initialise paths first call Clear, which drops Ready to false and empties every repository, then
 * load the repositories in one fixed sequence and end in Finish. The slug constants serve both as
 * the names the deserializer reads by and as the keys expected in the reader dictionary. If any
 * deserialization or Load call throws, Finish is never reached, so Ready stays false and the
 * repositories loaded before the failure keep their content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Skyless.Assets.Code.Priderel.Data
{
    /// <summary>
    /// Loads the content into the repositories in an order where each type only points at types
    /// already loaded (qualities first, events after settings and areas).
    /// </summary>
    public class RepositoryManager : IRepositoryManager
    {
        public const string Qualities = "qualities";
        public const string Areas = "areas";
        public const string Exchanges = "exchanges";
        public const string Settings = "settings";
        public const string Events = "events";
        public const string Personae = "personae";
        public const string Domiciles = "domiciles";
        public const string Prospects = "prospects";
        public const string Bargains = "bargains";

        /// <summary>
        /// Listed in the same sequence as the Load calls in both Initialise methods, so the
        /// returned slugs come out in load order.
        /// </summary>
        private static readonly string[] Slugs = { Qualities, Areas, Exchanges, Settings, Events, Personae, Domiciles, Prospects, Bargains };

        private readonly IDeserializationService _deserializer;
        private readonly QualityRepository _qualities;
        private readonly AreaRepository _areas;
        private readonly SettingRepository _settings;
        private readonly ExchangeRepository _exchanges;
        private readonly EventRepository _events;
        private readonly PersonaRepository _personae;
        private readonly DomicileRepository _domiciles;
        private readonly ProspectRepository _prospects;
        private readonly BargainRepository _bargains;

        /// <summary>
        /// The repositories are supplied from outside and only referenced here, so other holders of
        /// the same instances see whatever this class loads into them.
        /// </summary>
        public RepositoryManager(IDeserializationService deserializer, QualityRepository qualities, AreaRepository areas,
            SettingRepository settings, ExchangeRepository exchanges, EventRepository events, PersonaRepository personae,
            DomicileRepository domiciles, ProspectRepository prospects, BargainRepository bargains)
        {
            _deserializer = deserializer;
            _qualities = qualities;
            _areas = areas;
            _settings = settings;
            _exchanges = exchanges;
            _events = events;
            _personae = personae;
            _domiciles = domiciles;
            _prospects = prospects;
            _bargains = bargains;
        }

        /// <summary>
        /// False from the start of any Clear or Initialise until Finish runs.
        /// </summary>
        public bool Ready { get; private set; }

        public void Clear()
        {
            Ready = false;
            _qualities.Clear();
            _areas.Clear();
            _settings.Clear();
            _exchanges.Clear();
            _events.Clear();
            _personae.Clear();
            _domiciles.Clear();
            _prospects.Clear();
            _bargains.Clear();
        }

        public IList<string> ReturnRespositorySlugs()
        {
            // Returns a fresh copy, so callers can change the list without touching the shared
            // static array.
            return new List<string>(Slugs);
        }

        public void Initialise()
        {
            // With no callback, Finish only sets Ready.
            Initialise(null);
        }

        public void Initialise(Action onLoaded)
        {
            Clear();
            _qualities.Load(_deserializer.DeserializeQualities(Qualities));
            _areas.Load(_deserializer.DeserializeAreas(Areas));
            _exchanges.Load(_deserializer.DeserializeExchanges(Exchanges));
            _settings.Load(_deserializer.DeserializeSettings(Settings));
            _events.Load(_deserializer.DeserializeEvents(Events));
            _personae.Load(_deserializer.DeserializePersonae(Personae));
            _domiciles.Load(_deserializer.DeserializeDomiciles(Domiciles));
            _prospects.Load(_deserializer.DeserializeProspects(Prospects));
            _bargains.Load(_deserializer.DeserializeBargains(Bargains));
            Finish(onLoaded);
        }

        /// <summary>
        /// Each repository needs a non-null reader stored under its slug; the first missing one
        /// stops loading with an exception.
        /// </summary>
        public void InitialiseForResources(Action onLoaded, Dictionary<string, BinaryReader> repositories)
        {
            Clear();
            _qualities.Load(_deserializer.DeserializeQualitiesFromResources(Reader(repositories, Qualities)));
            _areas.Load(_deserializer.DeserializeAreasFromResources(Reader(repositories, Areas)));
            _exchanges.Load(_deserializer.DeserializeExchangesFromResources(Reader(repositories, Exchanges)));
            _settings.Load(_deserializer.DeserializeSettingsFromResources(Reader(repositories, Settings)));
            _events.Load(_deserializer.DeserializeEventsFromResources(Reader(repositories, Events)));
            _personae.Load(_deserializer.DeserializePersonaeFromResources(Reader(repositories, Personae)));
            _domiciles.Load(_deserializer.DeserializeDomicilesFromResources(Reader(repositories, Domiciles)));
            _prospects.Load(_deserializer.DeserializeProspectsFromResources(Reader(repositories, Prospects)));
            _bargains.Load(_deserializer.DeserializeBargainsFromResources(Reader(repositories, Bargains)));
            Finish(onLoaded);
        }

        private static BinaryReader Reader(Dictionary<string, BinaryReader> repositories, string slug)
        {
            BinaryReader reader;
            // A null dictionary, an absent key and a key mapped to null all count as not loaded,
            // e.g. a dictionary holding only "qualities" fails on "areas" after qualities are
            // already loaded.
            if (repositories == null || !repositories.TryGetValue(slug, out reader) || reader == null)
            {
                throw new InvalidDataException("The content '" + slug + "' was not loaded.");
            }
            return reader;
        }

        private void Finish(Action onLoaded)
        {
            // Set before the callback runs, so code in onLoaded already sees Ready as true.
            Ready = true;
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
    }
}
