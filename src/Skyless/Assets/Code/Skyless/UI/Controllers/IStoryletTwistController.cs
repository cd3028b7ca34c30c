/*
 * Presents the twists of a storylet from the given EventPresentation.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IStoryletTwistController : IController
    {
        void TwistStorylets(EventPresentation eventPresentation);
    }
}
