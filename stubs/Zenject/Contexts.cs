// Stand-in for Zenject: installers and the contexts that run them (scene and project), with the life-cycle managers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>An installer that sits on a game object and is listed in a context's Installers.</summary>
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] DiContainer container;
        protected DiContainer Container => container;
        public abstract void InstallBindings();
    }

    /// <summary>
    /// Runs installers into a new container, injects the context's objects, makes NonLazy bindings, calls
    /// IInitializable.Initialize, ticks ITickable/IFixedTickable (EngineLoop.OnUpdate) and ILateTickable
    /// (EngineLoop.OnLateUpdate), and disposes IDisposable bindings when destroyed.
    /// </summary>
    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        List<ITickable> tickables = new List<ITickable>();
        List<IFixedTickable> fixedTickables = new List<IFixedTickable>();
        List<ILateTickable> lateTickables = new List<ILateTickable>();
        List<IDisposable> disposables = new List<IDisposable>();
        bool running;

        protected abstract DiContainer ParentContainerForRun();
        protected abstract IEnumerable<GameObject> InjectableRoots();

        protected void Run()
        {
            Container = new DiContainer(ParentContainerForRun()) { Context = this };
            var installers = new HashSet<object>();
            foreach (var installer in Installers.Where(i => i != null))
            {
                Container.Inject(installer);
                installers.Add(installer);
                installer.InstallBindings();
            }
            foreach (var root in InjectableRoots().ToList())
                foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (!installers.Contains(mb) && !(mb is Context)) Container.QueueForInject(mb);

            Container.FlushInjectQueue();
            Container.ResolveNonLazy();
            var initializables = Local<IInitializable>();
            tickables = Local<ITickable>();
            fixedTickables = Local<IFixedTickable>();
            lateTickables = Local<ILateTickable>();
            disposables = Local<IDisposable>();
            foreach (var i in initializables) i.Initialize();
            running = true;
            EngineLoop.OnUpdate += Tick;
            EngineLoop.OnLateUpdate += LateTick;
        }

        List<T> Local<T>()
        {
            return Container.ResolveAll(new InjectContext { Container = Container, MemberType = typeof(T), Optional = true }, true).Cast<T>().ToList();
        }

        void Tick(float deltaTime)
        {
            if (!isActiveAndEnabled) return;
            try
            {
                foreach (var t in fixedTickables.ToList()) t.FixedTick();
                foreach (var t in tickables.ToList()) t.Tick();
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        void LateTick()
        {
            if (!isActiveAndEnabled) return;
            try
            {
                foreach (var t in lateTickables.ToList()) t.LateTick();
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        protected virtual void OnDestroy()
        {
            if (!running) return;
            running = false;
            EngineLoop.OnUpdate -= Tick;
            EngineLoop.OnLateUpdate -= LateTick;
            foreach (var d in Enumerable.Reverse(disposables))
            {
                try { d.Dispose(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>
    /// The scene's context. On Awake it runs its installers in a container that is a child of the project context's
    /// (if there is one) and injects every MonoBehaviour in its scene, inactive ones included.
    /// </summary>
    public class SceneContext : Context
    {
        protected override DiContainer ParentContainerForRun() { return ProjectContext.HasInstance ? ProjectContext.Instance.Container : null; }
        protected override IEnumerable<GameObject> InjectableRoots() { return gameObject.scene.GetRootGameObjects(); }

        void Awake() { Run(); }
    }

    /// <summary>The context for the whole run: it outlives scene loads, and every scene context's container is its child.</summary>
    public class ProjectContext : Context
    {
        static ProjectContext instance;

        public static bool HasInstance => instance != null;
        public static ProjectContext Instance => instance;

        protected override DiContainer ParentContainerForRun() { return null; }
        protected override IEnumerable<GameObject> InjectableRoots() { return new[] { gameObject.transform.root.gameObject }; }

        void Awake()
        {
            if (instance != null) throw new ZenjectException("There is already a ProjectContext.");
            instance = this;
            DontDestroyOnLoad(transform.root.gameObject);
            Run();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (instance == this) instance = null;
        }
    }
}
