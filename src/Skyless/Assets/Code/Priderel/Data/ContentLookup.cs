/*
 * Resolves a content type and id to an entity for the save serializer. Find asks Loaded for the
 * repository matching the type and returns the loaded entity. When nothing suitable is loaded, it
 * returns a new instance of the requested type carrying just the id.
 */
using System;
using Priderel.Core;

namespace Skyless.Assets.Code.Priderel.Data
{
    /// <summary>
    /// Finds a content entity of a type by id in the loaded repositories. An entity not loaded
    /// (yet) comes back as a blank one holding only its id, so a reference to it still matches by
    /// id.
    /// </summary>
    public class ContentLookup
    {
        private readonly QualityRepository _qualities;
        private readonly AreaRepository _areas;
        private readonly SettingRepository _settings;
        private readonly ExchangeRepository _exchanges;
        private readonly EventRepository _events;
        private readonly PersonaRepository _personae;
        private readonly DomicileRepository _domiciles;
        private readonly ProspectRepository _prospects;
        private readonly BargainRepository _bargains;

        public ContentLookup(QualityRepository qualities, AreaRepository areas, SettingRepository settings,
            ExchangeRepository exchanges, EventRepository events, PersonaRepository personae,
            DomicileRepository domiciles, ProspectRepository prospects, BargainRepository bargains)
        {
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

        public Entity Find(Type type, int id)
        {
            var found = Loaded(type, id);
            // A loaded entity of a less derived type than the one asked for is not returned; a
            // fresh instance of the requested type is made instead.
            if (found != null && type.IsInstanceOfType(found))
            {
                return found;
            }
            // Needs a public parameterless constructor; for an abstract type, or one without such
            // a constructor, Activator throws.
            var blank = (Entity)Activator.CreateInstance(type);
            blank.Id = id;
            return blank;
        }

        private Entity Loaded(Type type, int id)
        {
            // The checks run in order, and the first base type the requested type derives from
            // picks the repository. A type matching none gives null, and so a blank.
            if (typeof(Quality).IsAssignableFrom(type)) return _qualities.Get(id);
            if (typeof(Area).IsAssignableFrom(type)) return _areas.Get(id);
            if (typeof(Setting).IsAssignableFrom(type)) return _settings.Get(id);
            if (typeof(Exchange).IsAssignableFrom(type)) return _exchanges.Get(id);
            if (typeof(Event).IsAssignableFrom(type)) return _events.Get(id);
            if (typeof(Persona).IsAssignableFrom(type)) return _personae.Get(id);
            if (typeof(Domicile).IsAssignableFrom(type)) return _domiciles.Get(id);
            if (typeof(Prospect).IsAssignableFrom(type)) return _prospects.Get(id);
            if (typeof(Bargain).IsAssignableFrom(type)) return _bargains.Get(id);
            return null;
        }
    }
}
