/*
 * Exposes all equipment, plus a lookup of a single item by quality id.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public interface IEquipmentLibrary
	{
		IEnumerable<IEquipment> Equipment { get;}
		IEquipment GetByQualityId(int qualityId);
	}
}
