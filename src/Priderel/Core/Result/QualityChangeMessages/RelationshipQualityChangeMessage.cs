/*
 * Quality change message that, given a relationship, sets ForRelationship and copies the
 * relationship's Object name and Level. With null it stays an ordinary change message.
 */
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
    public class RelationshipQualityChangeMessage : QualityChangeMessage
    {
        public RelationshipQualityChangeMessage(Relationship relationship, IQPossession before, IQPossession after, IQEffect qEffect)
            : base(before, after, qEffect)
        {
		    if (relationship != null)
		    {
                ForRelationship = true;
                ObjectName = relationship.Object.Name;
                RelationshipLevel = relationship.Level;
		    }
	    }
    }
}
