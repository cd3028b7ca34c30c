/*
 * Holds the data of one domicile within a World: display name, description and image name, along
 * with a maximum hand size and a defence bonus value.
 */
using Priderel.Interfaces.Enums;
using Priderel.Core.Interfaces;
using Priderel.Core.Result;
using Newtonsoft.Json;

namespace Priderel.Core
{
	public class Domicile : Entity, IWorldContained
    {
		public Domicile()
		{
		}

		#region Properties

		public virtual string Name { get; set; }
		public virtual string Description { get; set; }
		public virtual string ImageName { get; set; }
		public virtual int MaxHandSize { get; set; }
		public virtual int DefenceBonus { get; set; }
		public virtual World World { get; set; }
		#endregion

	}
}
