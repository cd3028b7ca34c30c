using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.MemoryPools
{
    /// <summary>
    /// The pool of on-screen messages; it takes a message back when it has faded, and keeps the
    /// ones it has out so they can all be taken back. A message's box is a trigger: it marks the
    /// room the text takes from other messages, and nothing runs into it.
    /// </summary>
    public class TransientMessagePool : MonoMemoryPool<TransientMessage>
    {
        private readonly List<TransientMessage> _spawned = new List<TransientMessage>();

        protected override void OnCreated(TransientMessage item)
        {
            base.OnCreated(item);
            item.Collider.isTrigger = true;
            item.OnEnd = () => Despawn(item);
        }

        protected override void OnSpawned(TransientMessage item)
        {
            base.OnSpawned(item);
            _spawned.Add(item);
        }

        protected override void OnDespawned(TransientMessage item)
        {
            base.OnDespawned(item);
            _spawned.Remove(item);
        }

        public void DespawnAll()
        {
            foreach (var message in _spawned.ToArray())
            {
                if (message != null)
                    Despawn(message);
            }
            _spawned.Clear();
        }
    }
}
