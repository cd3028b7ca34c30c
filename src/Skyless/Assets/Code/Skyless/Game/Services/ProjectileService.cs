/*
 * Helps a projectile choose and steer toward a target in 2D. ReturnValidTarget scans a circle on
 * one physics layer for colliders inside a forward cone around the projectile's up vector and
 * returns the best-aligned one. GetUpdatedRotation then bends the heading toward that target:
 * GetMaximumArcPosition picks a point between straight ahead and the target, and
 * GetDesiredRotation turns that point into an angle measured from up.
 */
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
public class ProjectileService : IProjectileService {
  private bool Once;

  public ProjectileService() {}

  public Transform ReturnValidTarget(string targetLayerName
                                   , float   weaponRange
                                   , float   arc
                                   , Transform projectile)
  {
      // An arc of zero or less gives no cone, so no target is returned.
      if ( arc <= 0 )
      {
          return null;
      }

      int layerMask = 1 << LayerMask.NameToLayer(targetLayerName);

      Collider2D[] collidersInRange = Physics2D.OverlapCircleAll(projectile.position, weaponRange, layerMask);

      var validAgents = new System.Collections.Generic.Dictionary<float, Transform>();

      if(collidersInRange.Length > 0)
      {
          foreach(var collider in collidersInRange)
          {
              Vector3 directionBetween = (collider.transform.position - projectile.position).normalized;
              float alignment = Vector3.Dot(directionBetween, projectile.up);
              float threshold = 1 - (arc / 90); //Basically, a 90 degree fov creates a result of zero due to being perpendicular, where as a result of 1 is parallel

              // Alignment is the cosine of the angle off the nose. An arc of 45 gives a threshold
              // of 0.5, accepting targets within about 60 degrees; 90 accepts the front half; 180
              // gives -1, accepting all but a target straight behind.
              if(alignment > threshold)
              {
                  // Aims at an ActorCentrePoint child when one exists, otherwise at the collider's
                  // own transform.
                  ActorCentrePoint centrePoint = collider.GetComponentInChildren<ActorCentrePoint>();
                  Transform target = collider.transform;

                  if(centrePoint != null)
                  {
                      target = centrePoint.transform;
                  }

                  // Keyed by alignment, so two targets with exactly equal alignment overwrite each
                  // other and the later one is kept.
                  validAgents[alignment] = target;
              }
          }

          if(validAgents.Count > 0)
          {
              var bestAlignment = validAgents.Keys.Max();
              return validAgents[bestAlignment];
          }
          else
          {
              return null;
          }
      }
      else
      {
          return null;
      }
  }

  public float GetUpdatedRotation(float arc, Transform projectile, Transform target) {
    var updatedTargetPosition = GetMaximumArcPosition(Vector3.Distance(projectile.position
                                                                    , target.position)
                                                    , arc
                                                    , projectile
                                                    , target);

    return GetDesiredRotation(updatedTargetPosition, projectile);
  }

  /// <summary>
  /// Atan2 measures from the +x axis, so subtracting 90 measures from up instead, and negative
  /// results wrap into 0 to 360. A target straight to the right gives 0 - 90 = -90, stored as 270;
  /// a target straight up gives 0.
  /// </summary>
  float GetDesiredRotation(Vector3 targetPosition, Transform projectile) {
      var differVector = targetPosition - projectile.position;
      var rawAngle     = Mathf.Atan2(differVector.y, differVector.x) * Mathf.Rad2Deg;
      var result       = rawAngle - 90;

      if(result < 0)
      {
          result = 360 + result;
      }

      return result;
  }

  private float GetTargetsAngleFromProjectile(Transform target,
                                              Transform projectile) {
    var direction = target.position - projectile.position;
    var angle = Vector3.Angle(direction, projectile.up);

    return angle;
  }

  /// <summary>
  /// Starts at the point straight ahead at the target's distance and moves maximumArc percent of
  /// the way toward the target: 0 keeps the current heading and 100 lands on the target. The z
  /// value is dropped, so the result lies on z = 0.
  /// </summary>
  public Vector3 GetMaximumArcPosition(float targetDistance
                                     , float maximumArc
                                     , Transform projectile
                                     , Transform target)
  {
      var mainLineBit = projectile.transform.position +
                        (projectile.transform.up * targetDistance);
      var arcMax = (target.position - mainLineBit) * (maximumArc / 100);
      var arcMaxVec = new Vector3(mainLineBit.x + arcMax.x, mainLineBit.y + arcMax.y);

      return arcMaxVec;
  }
}
}
