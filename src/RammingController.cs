using UnityEngine;

/// <summary>
/// An agent's ram: while it is active, the agent's collisions are its attack rather than a
/// crash, so the collision damage of the one rammed is left to the ram.
/// </summary>
public class RammingController : MonoBehaviour
{
    public bool ramActive;
}
