using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Priderel.Core.Interfaces;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result.QualityChangeMessages;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core
{
    /// <summary>
    /// A character: the qualities it possesses, what it has equipped, where it is. Every quality
    /// change goes through here, returns the message describing it, and is reported to Observer.
    /// A quality not possessed counts as level 0; a possession that falls to level 0 with no
    /// change points left is removed.
    /// </summary>
    public class Character : EntityWithName, IPossessesQualities
    {
        public Character()
        {
            QualitiesPossessedList = new List<CharacterQPossession>();
            Relationships = new List<Relationship>();
        }

        #region Properties

        public virtual IList<CharacterQPossession> QualitiesPossessedList { get; set; }

        [JsonIgnore]
        public virtual IEnumerable<IQPossession> QualitiesPossessed
        {
            get { return QualitiesPossessedList.Cast<IQPossession>(); }
        }

        /// <summary>
        /// This character's relationships with others (this character is always the Subject).
        /// </summary>
        [JsonIgnore]
        public virtual IList<Relationship> Relationships { get; set; }

        public virtual Setting Setting { get; set; }

        public virtual Area CurrentArea { get; set; }

        /// <summary>
        /// The event the character is in, or null.
        /// </summary>
        public virtual Event AtEvent { get; set; }

        public virtual bool RecentlyHadSecondChance { get; set; }

        CharacterStatus _status;

        public virtual CharacterStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;
                _status = value;
                if (Observer != null)
                    Observer.StatusChange(value);
            }
        }

        /// <summary>
        /// Told of every quality and status change.
        /// </summary>
        [JsonIgnore]
        public virtual ICharacterObserver Observer { get; set; }

        #endregion

        #region Reading qualities

        public virtual CharacterQPossession GetPossession(int qualityId)
        {
            return QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality != null && x.AssociatedQuality.Id == qualityId);
        }

        public virtual CharacterQPossession GetPossession(Quality q)
        {
            return q == null ? null : QualitiesPossessedList.FirstOrDefault(x => Equals(x.AssociatedQuality, q));
        }

        /// <summary>
        /// Every quality the character possesses, and those only its equipped items give (at level
        /// 0 with what the items add).
        /// </summary>
        public virtual Dictionary<Quality, CharacterQPossession> QualitiesPossessedDictionary()
        {
            var dictionary = new Dictionary<Quality, CharacterQPossession>();
            foreach (var possession in QualitiesPossessedList)
            {
                if (possession.AssociatedQuality != null && !dictionary.ContainsKey(possession.AssociatedQuality))
                    dictionary.Add(possession.AssociatedQuality, possession);
            }
            foreach (var given in EquippedQualities().Where(x => x.Enhancements != null)
                .SelectMany(x => x.Enhancements).Select(x => x.AssociatedQuality))
            {
                if (given != null && !dictionary.ContainsKey(given))
                    dictionary.Add(given, new CharacterQPossession { AssociatedQuality = given, EffectiveLevelModifier = GetLevelModifier(given.Id) });
            }
            return dictionary;
        }

        public virtual int GetUnmodifiedQualityLevel(int qualityId)
        {
            var possession = GetPossession(qualityId);
            return possession == null ? 0 : possession.Level;
        }

        public virtual int GetUnmodifiedQualityLevel(Quality q)
        {
            return q == null ? 0 : GetUnmodifiedQualityLevel(q.Id);
        }

        /// <summary>
        /// The level with what equipped items add to it.
        /// </summary>
        public virtual int GetEffectiveQualityLevel(int qualityId)
        {
            return GetUnmodifiedQualityLevel(qualityId) + GetLevelModifier(qualityId);
        }

        public virtual int GetEffectiveQualityLevel(Quality q)
        {
            return q == null ? 0 : GetEffectiveQualityLevel(q.Id);
        }

        public virtual bool HasQualityAtAll(Quality q)
        {
            return GetUnmodifiedQualityLevel(q) > 0;
        }

        public virtual bool HasQualityAtLevelOrHigher(Quality q, int level = 1)
        {
            return GetEffectiveQualityLevel(q) >= level;
        }

        public virtual bool HasQualityAtExactLevel(Quality q, int level)
        {
            return GetEffectiveQualityLevel(q) == level;
        }

        /// <summary>
        /// The sum of the enhancements of every equipped item for this quality.
        /// </summary>
        int GetLevelModifier(int qualityId)
        {
            return EquippedQualities()
                .Where(x => x.Enhancements != null)
                .SelectMany(x => x.Enhancements)
                .Where(e => e.AssociatedQuality != null && e.AssociatedQuality.Id == qualityId)
                .Sum(e => e.Level);
        }

        /// <summary>
        /// The qualities of every equipped item.
        /// </summary>
        protected virtual IEnumerable<Quality> EquippedQualities()
        {
            return QualitiesPossessedList
                .Where(x => x.EquippedPossession != null && x.EquippedPossession.AssociatedQuality != null && x.EquippedPossession.Level > 0)
                .Select(x => x.EquippedPossession.AssociatedQuality);
        }

        #endregion

        #region Changing qualities

        /// <summary>
        /// Changes q by change: change points for a pyramid quality, levels for a standard one.
        /// Returns the message, or null when nothing changed.
        /// </summary>
        public virtual QualityChangeMessage AcquireQuality(Quality q, int change)
        {
            return EnactQEffect(new BaseQEffect { AssociatedQuality = q, Level = change }) as QualityChangeMessage;
        }

        /// <summary>
        /// Sets q to exactly level (held to its cap). Returns the message, or null when nothing
        /// changed.
        /// </summary>
        public virtual QualityChangeMessage AcquireQualityAtExplicitLevel(Quality q, int level)
        {
            return EnactQEffect(new BaseQEffect { AssociatedQuality = q, SetToExactly = level }) as QualityChangeMessage;
        }

        /// <summary>
        /// Enacts the effect if this character is within its OnlyIfAtLeast / OnlyIfNoMoreThan
        /// range. Advanced expressions, when they evaluate, take the place of SetToExactly and
        /// Level.
        /// </summary>
        public virtual ICoreMessage EnactQEffect(IQEffect qEffect)
        {
            if (qEffect == null || qEffect.AssociatedQuality == null)
                return null;
            if (!qEffect.PossessorSatisfiesQualityRanges(this))
                return null;

            var setTo = qEffect.GetAdvancedSetToExactly(this) ?? qEffect.SetToExactly;
            if (setTo.HasValue)
                return SetQuality(qEffect, setTo.Value);

            var change = qEffect.GetAdvancedChangedBy(this) ?? qEffect.Level;
            return ChangeQuality(qEffect, change);
        }

        QualityChangeMessage ChangeQuality(IQEffect qEffect, int change)
        {
            var q = qEffect.AssociatedQuality;
            var possession = GetPossession(q);
            var level = possession == null ? 0 : possession.Level;
            var xp = possession == null ? 0 : possession.XP;

            int newLevel, newXp;
            var capped = LevelArithmetic.Change(q, level, xp, change, qEffect.TargetLevel, out newLevel, out newXp);
            if (!capped && newLevel == level && newXp == xp)
                return null;

            var before = Snapshot(possession);
            var after = Store(q, possession, newLevel, newXp);

            QualityChangeMessage message;
            if (capped)
                message = new QualityCapMessage(before, after, qEffect) { ForceCapped = ForceCapped.True, Cap = q.Cap.Value };
            else if (q.Pyramid)
                message = new PyramidQualityChangeMessage(before, after, qEffect);
            else
                message = new StandardQualityChangeMessage(before, after, qEffect);
            return Finish(message, qEffect, after);
        }

        QualityChangeMessage SetQuality(IQEffect qEffect, int level)
        {
            var q = qEffect.AssociatedQuality;
            var possession = GetPossession(q);
            var oldLevel = possession == null ? 0 : possession.Level;
            var oldXp = possession == null ? 0 : possession.XP;

            var newLevel = level;
            var newXp = 0;
            var capped = LevelArithmetic.ApplyCap(q, ref newLevel, ref newXp);
            if (newLevel == oldLevel && newXp == oldXp && !capped)
                return null;

            var before = Snapshot(possession);
            var after = Store(q, possession, newLevel, newXp);

            QualityChangeMessage message = new QualityExplicitlySetMessage(before, after, qEffect);
            if (capped)
            {
                message.ForceCapped = ForceCapped.True;
                message.Cap = q.Cap.Value;
            }
            return Finish(message, qEffect, after);
        }

        QualityChangeMessage Finish(QualityChangeMessage message, IQEffect qEffect, CharacterQPossession after)
        {
            message.RelevantQualityName = qEffect.AssociatedQuality.Name;
            message.Message = string.IsNullOrEmpty(qEffect.CompletionMessage)
                ? QualityChangeText.Describe(message, qEffect.AssociatedQuality)
                : qEffect.CompletionMessage;
            if (Observer != null)
                Observer.QualityLevelChange(after);
            return message;
        }

        static BaseQPossession Snapshot(CharacterQPossession possession)
        {
            if (possession == null)
                return null;
            return new BaseQPossession
            {
                AssociatedQuality = possession.AssociatedQuality,
                Level = possession.Level,
                XP = possession.XP,
                EffectiveLevelModifier = possession.EffectiveLevelModifier
            };
        }

        /// <summary>
        /// Writes the new level into the possession (creating or removing it as needed), keeps
        /// equipment and modifiers in step, and returns the possession as it now stands.
        /// </summary>
        CharacterQPossession Store(Quality q, CharacterQPossession possession, int level, int xp)
        {
            if (possession == null)
            {
                possession = new CharacterQPossession { AssociatedQuality = q };
                if (level > 0 || xp > 0)
                    QualitiesPossessedList.Add(possession);
            }
            possession.Level = level;
            possession.XP = xp;

            if (level <= 0)
            {
                // An item that is gone is no longer equipped anywhere.
                foreach (var slot in QualitiesPossessedList.Where(x => x.EquippedPossession == possession).ToList())
                    slot.EquippedPossession = null;
                if (xp <= 0 && possession.EquippedPossession == null)
                    QualitiesPossessedList.Remove(possession);
            }

            UpdateLevelModifiers();
            possession.EffectiveLevelModifier = GetLevelModifier(q.Id);
            return possession;
        }

        /// <summary>
        /// Sets every possession's EffectiveLevelModifier from what is equipped.
        /// </summary>
        protected void UpdateLevelModifiers()
        {
            foreach (var possession in QualitiesPossessedList)
            {
                if (possession.AssociatedQuality != null)
                    possession.EffectiveLevelModifier = GetLevelModifier(possession.AssociatedQuality.Id);
            }
        }

        #endregion

        #region Equipment and location

        /// <summary>
        /// Equips a possessed item into the slot quality it is assigned to, replacing whatever
        /// was there. Returns false when the item is not possessed or has no slot.
        /// </summary>
        public virtual bool EquipThing(Quality item)
        {
            var itemPossession = GetPossession(item);
            if (itemPossession == null || itemPossession.Level <= 0 || item.AssignToSlot == null)
                return false;

            var slot = GetPossession(item.AssignToSlot);
            if (slot == null)
            {
                slot = new CharacterQPossession { AssociatedQuality = item.AssignToSlot };
                QualitiesPossessedList.Add(slot);
            }
            slot.EquippedPossession = itemPossession;
            UpdateLevelModifiers();
            if (Observer != null)
                Observer.QualityLevelChange(slot);
            return true;
        }

        public virtual void MoveToArea(Area area)
        {
            CurrentArea = area;
        }

        #endregion

        /// <summary>
        /// A loaded character gets its equipped items relinked to its own possessions.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (QualitiesPossessedList == null)
                QualitiesPossessedList = new List<CharacterQPossession>();
            if (Relationships == null)
                Relationships = new List<Relationship>();
            foreach (var possession in QualitiesPossessedList)
            {
                if (possession.EquippedPossession != null && possession.EquippedPossession.AssociatedQuality != null)
                    possession.EquippedPossession = GetPossession(possession.EquippedPossession.AssociatedQuality.Id);
            }
        }
    }
}
