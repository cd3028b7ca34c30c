using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Config;
using UnityEngine;
using Zenject;

/// <summary>
/// An agent's grudges: wrath held against each object that provoked it. Each kind of provocation
/// counts again only after its configured cooldown. The object held in most wrath, at or above
/// the configuration's combat threshold, is the agent's passion.
/// </summary>
public class WrathBehaviour : MonoBehaviour
{
    [Inject]
    private IConfiguration _configuration;

    public int HeadlightWrath = 10;

    private readonly Dictionary<GameObject, float> _wrath = new Dictionary<GameObject, float>();
    private readonly Dictionary<ProvocationEvent, float> _lastProvoked = new Dictionary<ProvocationEvent, float>();

    /// <summary>
    /// Adds wrath against the target, capped at max.
    /// </summary>
    public void AddWrath(GameObject target, float amount, float max)
    {
        if (target == null)
        {
            return;
        }
        float current;
        _wrath.TryGetValue(target, out current);
        _wrath[target] = Mathf.Min(current + amount, Mathf.Max(max, current));
    }

    /// <summary>
    /// The agent flew into another actor's headlight.
    /// </summary>
    public void EnteredActorsHeadlight(Actor actor)
    {
        Provoke(actor, ProvocationEvent.EntersActorsHeadlight);
    }

    /// <summary>
    /// Another actor flew into this agent's headlight.
    /// </summary>
    public void ActorEntersHeadlight(Actor actor)
    {
        Provoke(actor, ProvocationEvent.ActorEntersHeadlight);
    }

    public GameObject CurrentPassion()
    {
        var threshold = _configuration == null ? 0f : _configuration.CombatTheshold;
        var held = _wrath.Where(x => x.Key != null && x.Value > 0 && x.Value >= threshold)
            .OrderByDescending(x => x.Value).ToList();
        return held.Count == 0 ? null : held[0].Key;
    }

    private void Provoke(Actor actor, ProvocationEvent provocation)
    {
        if (actor == null)
        {
            return;
        }
        float last;
        var cooldown = _configuration == null ? 0f : _configuration.ProvocationCooldown(provocation);
        if (_lastProvoked.TryGetValue(provocation, out last) && Time.time - last < cooldown)
        {
            return;
        }
        _lastProvoked[provocation] = Time.time;
        AddWrath(actor.gameObject, HeadlightWrath, float.MaxValue);
    }
}
