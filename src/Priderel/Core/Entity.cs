namespace Priderel.Core
{
    /// <summary>
    /// Base of every stored object. Two entities of the same type with the same non-zero Id are
    /// the same entity, so copies read back from content or saves still match; unsaved entities
    /// (Id 0) are only equal to themselves. == and != compare the same way (entities of different
    /// types are never equal).
    /// </summary>
    public class Entity
    {
        public virtual int Id { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var other = obj as Entity;
            if (other == null || other.GetType() != GetType())
                return false;
            return Id != 0 && Id == other.Id;
        }

        public static bool operator ==(Entity a, Entity b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(Entity a, Entity b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            return Id != 0 ? GetType().GetHashCode() ^ Id : base.GetHashCode();
        }
    }

    public class EntityWithName : Entity
    {
        public virtual string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
