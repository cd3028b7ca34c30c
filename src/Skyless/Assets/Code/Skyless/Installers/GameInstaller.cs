using Zenject;

namespace Skyless.Assets.Code.Skyless.Installers
{
    /// <summary>
    /// The project's bindings: each interface that the scenes' objects inject, bound to the class that implements it.
    /// </summary>
    public class GameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
