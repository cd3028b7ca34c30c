/*
 * Three slot kinds numbered 1 to 3, so the default value 0 matches none of them.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public enum SlotType
    {
        Primary = 1,
        Secondary = 2,
        Tertiary = 3
    }
}
