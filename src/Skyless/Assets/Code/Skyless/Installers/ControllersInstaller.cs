/*
 * Zenject installer for the UI layer. It binds the UI director, the well-known sprite provider and
 * the tooltip helper as single instances, then binds each UI controller with
 * BindInterfacesAndSelfTo, so it can be injected through any interface it implements or by its own
 * type. The director is taken from the scene when one exists and is otherwise built and injected.
 * The sprite provider is a ScriptableObject filled from sprites under Resources when it is
 * resolved.
 */
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Installers
{
    /// <summary>
    /// The UI director, the controllers, the sprite provider and the tooltip helper. Each controller is one
    /// instance for the context, bound to its interfaces and to itself.
    /// </summary>
    public class ControllersInstaller : MonoInstaller
    {
        /// <summary>
        /// This is a folder under a Resources directory. LoadSpriteProvider appends a sprite name
        /// to it, so the trailing slash is needed, as in "Sprites/WellKnown/" + "Iron".
        /// </summary>
        public const string SpritesPath = "Sprites/WellKnown/";

        public override void InstallBindings()
        {
            // FromMethod with AsSingle runs FindOrCreateDirector on the first resolve of
            // IUIDirector and hands that same director to every later request.
            Container.Bind<IUIDirector>().FromMethod(FindOrCreateDirector).AsSingle();
            // The lambda ignores the inject context; the provider is built once and then shared.
            Container.Bind<IWellKnownSpriteProvider>().FromMethod(c => LoadSpriteProvider()).AsSingle();
            Container.Bind<ITooltipHelper>().To<TooltipHelper>().AsSingle();

            // BindInterfacesAndSelfTo also registers any IInitializable, ITickable or IDisposable
            // a controller implements. A controller implementing IInitializable is therefore
            // resolved and initialized when the context starts, not only when something injects
            // it.
            Container.BindInterfacesAndSelfTo<AlertController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BankController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BazaarController>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacterCreationController>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacterProgressionController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChartController>().AsSingle();
            Container.BindInterfacesAndSelfTo<CreditsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<DebugController>().AsSingle();
            Container.BindInterfacesAndSelfTo<DeathInterstitialController>().AsSingle();
            Container.BindInterfacesAndSelfTo<DockingUIController>().AsSingle();
            Container.BindInterfacesAndSelfTo<EquipmentMessageController>().AsSingle();
            Container.BindInterfacesAndSelfTo<FooterController>().AsSingle();
            Container.BindInterfacesAndSelfTo<HoldController>().AsSingle();
            Container.BindInterfacesAndSelfTo<HUDController>().AsSingle();
            Container.BindInterfacesAndSelfTo<IndexController>().AsSingle();
            Container.BindInterfacesAndSelfTo<JettisonController>().AsSingle();
            Container.BindInterfacesAndSelfTo<JournalController>().AsSingle();
            Container.BindInterfacesAndSelfTo<LegacyScreenController>().AsSingle();
            Container.BindInterfacesAndSelfTo<OfficerHudController>().AsSingle();
            Container.BindInterfacesAndSelfTo<OfficersController>().AsSingle();
            Container.BindInterfacesAndSelfTo<OptionsMenuController>().AsSingle();
            Container.BindInterfacesAndSelfTo<PauseMenuController>().AsSingle();
            Container.BindInterfacesAndSelfTo<PossessionsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProfileController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ShipyardController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ShopController>().AsSingle();
            Container.BindInterfacesAndSelfTo<StoryletController>().AsSingle();
            Container.BindInterfacesAndSelfTo<StoryletTwistController>().AsSingle();
            Container.BindInterfacesAndSelfTo<TitleScreenController>().AsSingle();
        }

        /// <summary>
        /// The director the scene holds, or else a new one set up and injected here.
        /// </summary>
        private static IUIDirector FindOrCreateDirector(InjectContext context)
        {
            var director = Object.FindObjectOfType<UIDirector>();
            // A director found in the scene is prepared and returned without an Inject call here.
            // One made by UIDirectorSetup.Create is injected from the requesting container before
            // use, since the container did not construct it.
            if (director != null)
            {
                UIDirectorSetup.Prepare(director);
                return director;
            }
            director = UIDirectorSetup.Create();
            context.Container.Inject(director);
            return director;
        }

        private static IWellKnownSpriteProvider LoadSpriteProvider()
        {
            var provider = ScriptableObject.CreateInstance<WellKnownSpriteProvider>();
            provider.name = "WellKnownSpriteProvider";
            // Resources.Load returns null for a missing sprite, so a misspelt name leaves that
            // field null without throwing.
            provider.Iron = Resources.Load<Sprite>(SpritesPath + "Iron");
            provider.Mirrors = Resources.Load<Sprite>(SpritesPath + "Mirrors");
            provider.Veils = Resources.Load<Sprite>(SpritesPath + "Veils");
            provider.Hearts = Resources.Load<Sprite>(SpritesPath + "Hearts");
            provider.Sovereigns = Resources.Load<Sprite>(SpritesPath + "Sovereigns");
            provider.Bank = Resources.Load<Sprite>(SpritesPath + "Bank");
            return provider;
        }
    }
}
