using System;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
    /// <summary>
    /// Storylet card is a deck storylet that is defined on the run time.
    /// This is because each character needs to have own storylet card linked to context (setting)
    /// </summary>
    public class StoryletCard : Entity
    {
        public StoryletCard()
        {
        }

        /// <summary>
        /// Only root events can back a card; anything else throws ArgumentException. The card
        /// starts as recently acquired and records the character's current setting. That record
        /// lets it be discarded once the setting no longer applies. The character must not be null,
        /// because its Setting is read here.
        /// </summary>
        public StoryletCard(Event e, Character c)
        {

            if (e.IsRootEvent)
            {
                RootEvent = e;
            }
            else
            {
                throw new ArgumentException("StoryletCard must be based on a root event");
            }
            Character = c;
            RecentlyAcquired = true;
            AcquiredInSetting = Character.Setting;


        }

        #region Properties

        public virtual Event RootEvent { get; set; }

        public virtual bool RecentlyAcquired { get; set; }

        /// <summary>
        /// Storylets for campaigns that no longer apply to this character should be discarded
        /// </summary>
        public virtual Setting AcquiredInSetting { get; set; }

        /// <summary>
        /// the character that has this storylet card linked
        /// </summary>
        public virtual Character Character { get; set; }

        /// <summary>
        /// Urgency, Name, Description and Teaser read through to RootEvent. They throw while it is
        /// null, as it is after the parameterless constructor.
        /// </summary>
        public virtual Urgency Urgency
        {
            get { return RootEvent.Urgency; }
        }

        public virtual string Name
        {
            get { return RootEvent.Name; }
        }

        public virtual string Description
        {
            get { return RootEvent.Description; }
        }

        public virtual string Teaser
        {
            get { return RootEvent.Teaser; }
        }
        #endregion
    }
}
