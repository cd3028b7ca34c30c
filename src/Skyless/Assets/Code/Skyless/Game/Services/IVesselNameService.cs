/*
 * Gives out and takes back vessel names keyed by NamedVesselType, and reports whether a type can
 * be displayed.
 */
using Skyless.Assets.Code.Skyless.Game.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IVesselNameService
    {
        void InitVesselNameService();
        string ReturnNameForType(NamedVesselType type);
        string ReturnBackerVesselName(NamedVesselType type);
        void RelinquishVesselName(NamedVesselType type, string vesselName);
        bool CanDisplayType(NamedVesselType type);
    }
}
