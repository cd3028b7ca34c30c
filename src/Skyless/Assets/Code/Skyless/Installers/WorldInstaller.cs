using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Pools;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Audio.Services;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Installers
{
    /// <summary>
    /// The world's bindings: world data, generation and loading, agents, the player's prefabs,
    /// and the sound services.
    /// </summary>
    public class WorldInstaller : MonoInstaller
    {
        public const string MusicQueuePath = "Audio/MusicQueue";

        public override void InstallBindings()
        {
            Container.Bind<IWorldDataRepository>().To<WorldDataRepository>().AsSingle();
            Container.Bind<ISceneLoader>().To<SceneLoader>().AsSingle();
            Container.Bind<ISkyboxController>().To<SkyboxController>().AsSingle();
            Container.Bind<IWorldGenerator>().To<WorldGenerator>().AsSingle();
            Container.Bind<IWorldManager>().To<WorldManager>().AsSingle();
            Container.Bind<MetaNodeGraph>().FromNewComponentOnNewGameObject().AsSingle();

            Container.Bind<IAgentService>().To<AgentService>().AsSingle();
            Container.Bind<AgentRoot>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<DiscoveryRoot>().FromNewComponentOnNewGameObject().AsSingle();

            Container.Bind<PrefabFactory<PlayerController>>().AsSingle();
            Container.Bind<PrefabFactory<LocomotiveProperties>>().AsSingle();
            Container.Bind<PlayerCamera>().FromComponentInHierarchy().AsSingle();

            Container.BindMemoryPool<AudioSource, SFXSourcePool>().FromNewComponentOnNewGameObject().UnderTransformGroup("SFX Sources");
            Container.BindMemoryPool<AudioSource, MusicSourcePool>().FromNewComponentOnNewGameObject().UnderTransformGroup("Music Sources");
            Container.Bind<ISFXService>().FromMethod(x => CreateSFXService(x.Container)).AsSingle();
            Container.Bind<IMusicService>().FromMethod(x => CreateMusicService(x.Container)).AsSingle();
        }

        /// <summary>
        /// The music service reads its queue asset (Audio/MusicQueue) from its first frame on, so
        /// the asset and the game's mixer are set before the service wakes; it lives across scene loads.
        /// </summary>
        private static IMusicService CreateMusicService(DiContainer container)
        {
            var go = new GameObject("MusicService");
            go.SetActive(false);
            Object.DontDestroyOnLoad(go);
            var music = go.AddComponent<MusicService>();
            music.Queue = Resources.Load<MusicQueue>(MusicQueuePath);
            music.Mixer = AudioHelper.Mixer;
            container.Inject(music);
            go.SetActive(true);
            return music;
        }

        /// <summary>
        /// The sound effects' service, on the game's mixer (the one asset the music plays through too); it lives across
        /// scene loads.
        /// </summary>
        private static ISFXService CreateSFXService(DiContainer container)
        {
            var go = new GameObject("SFXService");
            go.SetActive(false);
            Object.DontDestroyOnLoad(go);
            var sfx = go.AddComponent<SFXService>();
            sfx.Mixer = AudioHelper.Mixer;
            container.Inject(sfx);
            go.SetActive(true);
            return sfx;
        }
    }
}
