/*
 * Extends the base possession record with the single Quality it refers to.
 */
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
	public class AspectQPossession : BaseQPossession
	{
		public AspectQPossession()
		{
		}

		#region Properties

		public virtual Quality Quality { get; set; }
		
		#endregion
	}
}
