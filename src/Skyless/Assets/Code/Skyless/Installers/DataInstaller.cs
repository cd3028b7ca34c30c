/*
 * Registers the data layer with Zenject as single instances. These are the content repositories, a
 * ContentLookup and the repository manager, followed by the JSON serialization services, the file
 * helper, generic storage and the character repository.
 */
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Installers
{
    /// <summary>
    /// The content repositories, the serializers, files and saves; all live across scenes.
    /// </summary>
    public class DataInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Each repository is bound to its interfaces and to its own type, so consumers may
            // inject either one and get the same instance.
            Container.BindInterfacesAndSelfTo<QualityRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<AreaRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<SettingRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExchangeRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<PersonaRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<DomicileRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProspectRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<BargainRepository>().AsSingle();
            // This is bound to its own type only, so it must be injected as ContentLookup itself.
            Container.Bind<ContentLookup>().AsSingle();
            Container.Bind<IRepositoryManager>().To<RepositoryManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<JsonSerializationService>().AsSingle();
            Container.Bind<IJsonToBinaryConverter>().To<JsonToBinaryConverter>().AsSingle();
            Container.Bind<IJsonSerializer>().To<JsonNetSerializer>().AsSingle();
            Container.Bind<IFileHelper>().To<FileHelper>().AsSingle();
            // This is an open generic binding: each IStorage<T> request, such as TutorialService's
            // IStorage<TutorialState>, gets a JsonFileStorage<T>, one per closed type.
            Container.Bind(typeof(IStorage<>)).To(typeof(JsonFileStorage<>)).AsSingle();
            Container.Bind<ICharacterRepository>().To<CharacterRepository>().AsSingle();
        }
    }
}
