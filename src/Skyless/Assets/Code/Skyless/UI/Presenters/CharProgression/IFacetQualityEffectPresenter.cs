/*
 * Shows one facet quality effect: icon, name, description, level and a set-to flag.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IFacetQualityEffectPresenter: IPresenter
    {
        void Init(string iconName, string qualityName, string description, int level, bool setTo);
    }
}
