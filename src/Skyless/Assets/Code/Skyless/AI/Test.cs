using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// A condition an agent must meet before it uses an ability or weapon.
    /// </summary>
    public abstract class Test : ScriptableObject
    {
        public abstract bool IsMet(IAgentContext agentContext);
    }
}
