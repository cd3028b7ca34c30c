/*
 * Binds the view layer in the Zenject container. PresenterContracts scans the Presenter assembly
 * by reflection and pairs each presenter interface with one concrete class. For every pair a
 * transient IPresenterFactory of that interface is bound, built with the container and the class's
 * prefab path. The UI sound behaviour, the tooltip, the prompt and several factories are then
 * bound as singles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Chart;
using Skyless.Assets.Code.Skyless.UI.Factories;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Tooltips;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Installers
{
    /// <summary>
    /// The views' bindings: a presenter factory for each presenter interface (loading the view at
    /// the presenter's PrefabPath), and the tooltip and prompt that live over every scene.
    /// </summary>
    public class ViewsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            foreach (var pair in PresenterContracts())
            {
                BindPresenterFactory(pair.Key, pair.Value);
            }

            // NonLazy creates it during install rather than on first request, so its Awake
            // registers it with ServiceLocator before views that are not injected look it up.
            Container.Bind<UiSoundBehaviour>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<TooltipFactory>().AsSingle();
            Container.Bind<InteractionPromptFactory>().AsSingle();
            Container.Bind<WrathNotificationFactory>().AsSingle();
            Container.Bind<ChartLandmarkFactory>().AsSingle();
            Container.Bind<ITooltip>().To<Tooltip>().AsSingle();
            Container.Bind<IInteractionPrompt>().To<InteractionPrompt>().AsSingle();
        }

        /// <summary>
        /// The generic types are closed over the interface at runtime because the pairs come from
        /// reflection. Activator needs PresenterFactory to have a public constructor taking a
        /// DiContainer and a string. AsTransient gives each resolve a new factory.
        /// </summary>
        private void BindPresenterFactory(Type contract, Type presenter)
        {
            // PrefabPathOf reads the path from an uninitialised instance, on which no constructor
            // or field initialiser has run, so a presenter's PrefabPath getter must not rely on
            // fields set at construction.
            string path = Presenter.PrefabPathOf(presenter);
            Type factoryContract = typeof(IPresenterFactory<>).MakeGenericType(contract);
            Type factory = typeof(PresenterFactory<>).MakeGenericType(contract);
            Container.Bind(factoryContract)
                .FromMethod(ctx => Activator.CreateInstance(factory, ctx.Container, path))
                .AsTransient();
        }

        /// <summary>
        /// Each presenter interface with the presenter class that implements it. Where several
        /// classes implement one, the class named after the interface is the one.
        /// </summary>
        public static Dictionary<Type, Type> PresenterContracts()
        {
            // Only concrete, fully closed Presenter subclasses can be instantiated, so abstract
            // bases and open generics are skipped.
            var presenters = typeof(Presenter).Assembly.GetTypes()
                .Where(t => typeof(Presenter).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                .ToList();
            var contracts = new Dictionary<Type, Type>();
            foreach (var presenter in presenters)
            {
                foreach (var contract in presenter.GetInterfaces().Where(IsPresenterContract))
                {
                    Type current;
                    if (!contracts.TryGetValue(contract, out current) || contract.Name == "I" + presenter.Name)
                    {
                        contracts[contract] = presenter;
                    }
                }
            }
            return contracts;
        }

        private static bool IsPresenterContract(Type contract)
        {
            // IPresenter and IPanelPresenter are shared by many presenters, so binding them would
            // tie each one to whichever class happened to claim it.
            return typeof(IPresenter).IsAssignableFrom(contract) && contract != typeof(IPresenter) && contract != typeof(IPanelPresenter);
        }
    }
}
