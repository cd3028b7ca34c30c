/*
 * Moves a fired projectile, steers it toward a target chosen at each physics step, and ends it as
 * a hit on contact or as a miss once it has flown its range. InitFire stores every parameter and
 * fires. FixedUpdate homes by bending the velocity without changing speed, and contacts damage
 * actors and terrain. Both outcomes stop movement, deal area damage that falls off with distance,
 * play an optional effect and destroy the object.
 */
using System.Collections;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Art.Interactions;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Art.Animations.Triggers;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    /// <summary>
    /// Pairs an angle with a transform, both stored as given.
    /// </summary>
    public class ProjectileTarget
    {
        public float Angle;
        public Transform Trans;

        public ProjectileTarget(float angle, Transform transform)
        {
            Angle = angle;
            Trans = transform;
        }
    }

    public class Projectile : MonoBehaviour
    {
        private Rigidbody2D _rigidBody;
        private float _speed;
        private float _knockback;
        private float _blastRange;
        private float _blastDamage;
        private float _blastKnockback;
        private float _arcing;

        [Header("Gameobjects")]
        public GameObject Bullet;
        public Collider2D ProjectileCollider;

        public VFXTrigger Hit;
        public VFXTrigger Miss;

        private IGameState _gameState;

        private IUnityTime _unityTime;

        private IProjectileService _projectileService;
        private const float ROTATE_SPEED = 3f;
        private const int ROTATE_LIMIT = 10;
        private Vector3 _startPosition;
        private int _projectileRange;
        private int _damage;
        private float _speedDiff;
        private Transform _target;
        private string _targetLayer;
        private int _rotateCounter;
        private Actor _firingActor;
        private bool _selfDestruct;
        private bool _shouldNoLongerMove;

        /// <summary>
        /// Caps how much the velocity can change per second while homing: 1000 at a 0.02 s physics
        /// step allows 20 units per step.
        /// </summary>
        public float TurningForcePerSecond = 1000;
        public float ArcingTargetRadius = 400;
        public float ArcingTargetMaxAngle = 45;

        /// <summary>
        /// InitFire reads the rigidbody, so this lookup must have run before the projectile is
        /// fired.
        /// </summary>
        private void Awake()
        {
            if (_rigidBody == null)
                _rigidBody = GetComponent<Rigidbody2D>();
        }

        public void InitFire(int range, int damage, float speedDiff,
            float speed,
            float knockback,
            float blastRange, float blastDamage, float blastKnockback,
            float arc,
            ProjectileTarget projTarget,
            IProjectileService projectileService, IGameState gamestate,
            IUnityTime unityTime, Actor firingActor,
            string targetLayer, bool selfDestruct)
        {
            _speed = speed;
            _knockback = knockback;
            _blastDamage = blastDamage;
            _blastRange = blastRange;
            _blastKnockback = blastKnockback;
            _arcing = arc;
            _firingActor = firingActor;
            _gameState = gamestate;
            _unityTime = unityTime;
            _projectileService = projectileService;
            _damage = damage;
            _speedDiff = speedDiff;
            _startPosition = _rigidBody.position;
            _projectileRange = range;
            _targetLayer = targetLayer;
            _selfDestruct = selfDestruct;
            Fire();
        }


        public void Fire()
        {
            // The local up axis is the flight direction; speed 20 with speedDiff 5 gives 25 units
            // per second along it.
            _rigidBody.velocity =
                transform.rotation * new Vector3(0, _speed + _speedDiff);
            StartCoroutine(CheckRangeHasntExceeded());
        }

        private void UpdateTarget()
        {
            // Asked again at every physics step; a null result leaves the current velocity
            // unchanged.
            _target =
                _projectileService.ReturnValidTarget(_targetLayer,
                    ArcingTargetRadius, ArcingTargetMaxAngle,
                    transform);
        }

        private void FixedUpdate()
        {
            // Once the projectile has stopped, steering is skipped, so the zeroed velocity stays
            // zero.
            if (_shouldNoLongerMove)
                return;

            UpdateTarget();

            if (_target != null)
            {
                Vector2 targetPos = _target.position;
                var targetDirection = targetPos - (Vector2) transform.position;

                Debug.DrawRay(transform.position, targetDirection, Color.red,
                    10);
                // The correction is the gap between the offset to the target and the current
                // velocity, clamped to the per-step limit.
                var directionDiff = targetDirection - _rigidBody.velocity;
                directionDiff = Vector2.ClampMagnitude(directionDiff,
                    TurningForcePerSecond * Time.fixedDeltaTime);

                Debug.DrawRay(transform.position, directionDiff,
                    Color.yellow, 10);

                // Adding the correction and then rescaling to the old magnitude turns the
                // projectile without changing its speed.
                float magnitude = _rigidBody.velocity.magnitude;
                _rigidBody.velocity += directionDiff;
                _rigidBody.velocity = _rigidBody.velocity.normalized * magnitude;

                Vector2 diff = _rigidBody.velocity;
                // Atan2 measures from the x axis, while the projectile faces along its up axis,
                // hence the 90 degree offset: velocity (0, 10) gives 90, so the rotation is 0.
                float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(rot_z - 90,
                    Vector3.forward);
            }
        }

        private void OnTriggerEnter2D(Collider2D coll)
        {
            if (_shouldNoLongerMove)
                return;

            bool shouldMiss = false;

            if (coll.isTrigger)
                return;

            if (coll.HasTag(TagName.SceneRootObject))
                return;

            if (coll.HasTag(TagName.Agent))
            {
                Actor actor = coll.GetComponent<Actor>();

                // This reduces to: hit unless the collider is the firing actor on a shot that is
                // not self-destructing, so a shooter's own normal shot passes through it.
                if ((actor != _firingActor && !_selfDestruct)
                    || _selfDestruct)
                {
                    actor.ReceivedDamage(_damage,
                        transform.up * _knockback, _firingActor);
                }
                else
                    shouldMiss = true;
            }

            if (coll.HasTag(TagName.Player))
            {
                // The player's Actor is found on a parent, unlike an agent's.
                coll.GetComponentInParent<Actor>()
                    .ReceivedDamage(_damage, transform.up * _knockback,
                        _firingActor);
            }

            if (coll.HasTag(TagName.DestuctableTerrain))
            {
                DestructableTerrain terrain =
                    coll.GetComponent<DestructableTerrain>();

                if (terrain != null)
                    terrain.BlowUp();
            }

            // Other projectiles and the shooter's own collider do not end the flight; any other
            // solid contact does, even if nothing was damaged.
            if (!coll.HasTag(TagName.Projectile) && !shouldMiss)
            {
                TriggerHit();
            }

        }

        public IEnumerator CheckRangeHasntExceeded()
        {
            // Checked once per frame; with range 100, the miss fires on the first frame the
            // projectile is 100 or more units from its start. Destroying the object ends the loop.
            while (Vector2.Distance(_startPosition, _rigidBody.position) <
                   _projectileRange)
            {
                yield return null;
            }

            TriggerMiss();
        }

        private void StopMovement()
        {
            _shouldNoLongerMove = true;
            _rigidBody.velocity = Vector2.zero;
            _rigidBody.collisionDetectionMode =
                CollisionDetectionMode2D.Discrete;
            // The bullet visual is hidden and the collider removed, while the effect may still
            // play on this object.
            Bullet.SetActive(false);
            if (ProjectileCollider != null)
                Destroy(ProjectileCollider);
        }
        
        private void Blast()
        {
            var hitColliders =
                Physics2D.OverlapCircleAll(transform.position, _blastRange);

            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider.HasTag(TagName.Agent) ||
                    hitCollider.HasTag(TagName.Player))
                {
                    var actualDistance =
                        Vector2.Distance(transform.position,
                            hitCollider.transform.position);
                    var normalisedDist = 0f;
                    if (actualDistance >= 0)
                    {
                        // The fraction of the radius is turned into closeness below: 1 at the
                        // centre, 0 at the edge. Colliders that overlap the circle but have their
                        // centre outside it get nothing.
                        normalisedDist = actualDistance / _blastRange;
                    }

                    normalisedDist = 1 - normalisedDist;
                    if (normalisedDist > 0)
                    {
                        Actor actor = null;
                        if (hitCollider.HasTag(TagName.Agent))
                            actor = hitCollider.GetComponent<Actor>();

                        if (hitCollider.HasTag(TagName.Player))
                            actor = hitCollider.GetComponentInParent<Actor>();

                        // The multiplier runs from 0.5 at the edge to 1 at the centre: blast range
                        // 10, blast damage 40 and distance 4 give closeness 0.6, multiplier 0.8
                        // and 32 damage.
                        var totalMultiplierForPoint =
                            0.5f + normalisedDist / 2;

                        var newDamage =
                            totalMultiplierForPoint * _blastDamage;

                        // A self-destructing firer caught in its own blast takes 99999.
                        if (_selfDestruct && _firingActor == actor)
                            newDamage = 99999;

                        Vector2 direction =
                            hitCollider.transform.position -
                            transform.position;
                        direction = direction.normalized * _blastKnockback;
                        // Knockback uses the same multiplier, so the example target is pushed at
                        // 0.8 of the blast knockback.
                        direction *= totalMultiplierForPoint;

                        // The float damage is truncated by the cast, so 31.6 becomes 31.
                        actor.ReceivedDamage((int) newDamage, direction,
                            _firingActor);
                    }


                    // The line runs from red near the centre to green at the edge, and is drawn
                    // for tagged colliders outside the radius too.
                    Debug.DrawLine(transform.position,
                        hitCollider.transform.position,
                        new Color(normalisedDist, 1 - normalisedDist, 0), 10);
                }
            }
        }

        private void TriggerHit()
        {
            StopMovement();
            Blast();
            if (Hit == null)
            {
                Destroy(gameObject);
                return;
            }
            
            // With an effect, destruction waits for its completion callback; without one, the
            // object is removed at once.
            Hit.OnCompleted = () => Destroy(gameObject);
            Hit.Trigger();
        }

        private void TriggerMiss()
        {
            StopMovement();
            Blast();
            if (Miss == null)
            {
                Destroy(gameObject);
                return;
            }

            Miss.OnCompleted = () => Destroy(gameObject);
            Miss.Trigger();
        }
    }
}
