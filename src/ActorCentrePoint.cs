using UnityEngine;

/// <summary>
/// Marks the child transform at an actor's visual centre; homing projectiles aim at it instead of
/// the collider's origin.
/// </summary>
public class ActorCentrePoint : MonoBehaviour
{
}
