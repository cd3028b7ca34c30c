/*
 * Looks up a Scout by quality id, the same way IEquipmentLibrary.GetByQualityId does.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public interface IScoutLibrary
	{
		Scout GetByQualityId(int qualityId);
	}
}
