/*
 * Defines a persisted entity pairing a name and description with the Quality it refers to.
 */
using Newtonsoft.Json;

namespace Priderel.Core
{
	public class Buff : Entity
	{
		public Buff()
		{
		}

		#region Properties

		public virtual string Name { get; set; }

		public virtual string Description { get; set; }

		public virtual Quality Quality { get; set; }

		#endregion


	}
}
