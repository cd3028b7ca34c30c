/*
 * Base for controllers, giving each one the UI director and alert controller through Zenject
 * property injection.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Zenject;
using Zenject.Internal;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    public abstract class Controller : IController
    {
        [Inject]
        public IUIDirector Director { get; set; }
        [Inject]
        public IAlertController Alerter { get; set; }
    }
}
