/*
 * Declares scout startup, a settable scouting flag and a launch call.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IScoutService
    {
        void InitScoutService();
        bool ScoutIsScouting { get; set; }
        void LaunchScout();
    }
}
