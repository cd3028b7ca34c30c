/*
 * Creation stages are numbered from Making at 1, so Final is 5 and 0 names no stage.
 */
namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public enum CharacterCreationStage
    {
        Making = 1,
        History,
        Ambition,
        Face,
        Final
    }
}
