/*
 * None is 0, so each level's value equals its number; for example, Five is 5.
 */
namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public enum SpawnDifficulty
    {
        None,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine
    }
}
