/*
 * Drives the orthographic player camera. FixedUpdate eases its position toward the target, clamps
 * it to a circle around the current region and adds any shake offset. LateUpdate starts a zoom
 * coroutine that widens the view while the player is fast or in combat and narrows it again
 * otherwise. It then copies the shared zoom value to this camera and CameraTwo. ChangeZoom lerps
 * the zoom and the skybox and particle scale together, and it is the only place that sets
 * _zoomedOut. ShakeCamera runs a coroutine that randomises the offset FixedUpdate adds.
 */
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using System;
using System.Collections;
using Random = UnityEngine.Random;
using UniRx;
using UnityEngine;

using Zenject;

using Skyless.Assets.Code.Skyless.Game.Enums;

public class PlayerCamera : MonoBehaviour {

    public Transform Skybox;
    public Transform Particles;
    public Transform target;

    private Camera camera;

    public Camera CameraTwo;

    private float zoomMin;
    /// <summary>
    /// The single zoom value, written by ChangeZoom and applied to both cameras every LateUpdate.
    /// </summary>
    private float zoom;

    public bool PunchOut = false;

    private bool _zoomedOut = false;

    private Coroutine _zoomRoutine;
    /// <summary>
    /// Direction of the routine in _zoomRoutine; LateUpdate reads it to avoid restarting a zoom
    /// already heading the same way.
    /// </summary>
    private bool _zoomRoutineOut;

    public float ZoomSpeed = 1.0f;
    public float LerpSpeed = 3.0f;

    private Transform _trans;

    public Animator _animator;

    private Vector3 _cameraShakeOffset;

    [Inject]
    private ILocomotiveService _playerController;

    [Inject]
    private ICharacterUpdateHandler _characterUpdateHandler;

    [Inject]
    private IConfiguration _configuration;

    [Inject]
    private ICharacterService _characterService;

    [Inject]
    private IWorldDataRepository _worldDataRepository;

    void Awake()
    {
        _trans = GetComponent<Transform>();
    }

    void OnDisable()
    {
        // Clearing the handle means LateUpdate won't treat a routine from before disabling as
        // still running.
        _zoomRoutine = null;
    }

	void Start ()
    {
        camera = GetComponent<Camera>();

        zoom = _configuration.MinZoom;
        camera.orthographicSize = zoom;
        CameraTwo.orthographicSize = zoom;
	}

    private Vector3 clampPosition(Vector2 pos)
    {
        Vector3 result = pos;

        Region currentRegion = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();
        RegionData regionData = _worldDataRepository.GetRegion(currentRegion);

        Vector2 offset = pos - regionData.Position;
        // Example: region at (0,0) with Radius 100 and CameraClampDistance 20 gives maxLen 120. A
        // target at (150,0) is clamped to (120,0). Squared lengths are compared to avoid a square
        // root.
        float maxLen = regionData.Radius + _configuration.CameraClampDistance;

        if (offset.sqrMagnitude > maxLen * maxLen)
        {
            offset = Vector2.ClampMagnitude(offset, maxLen);
            result = regionData.Position + offset;
        }

        result.z = -10;

        return result;
    }

	void FixedUpdate ()
    {
        Vector3 newPos = clampPosition(target.position);
        newPos.z = -10;
        float lerpInterval = Time.fixedDeltaTime * LerpSpeed;
        // The clamp keeps the lerp from overshooting. With fixedDeltaTime 0.02 and LerpSpeed 3,
        // the camera covers 6% of the remaining distance per step.
        lerpInterval = Mathf.Clamp(lerpInterval, 0, 1);
        newPos = Vector3.Lerp(transform.position, newPos, lerpInterval) + _cameraShakeOffset;

        _trans.position = newPos;

        _trans.rotation = Quaternion.identity;
    }

    void LateUpdate()
    {
        // _zoomedOut changes only when a zoom coroutine finishes, so the running coroutine is
        // tracked to avoid starting another in the same direction while it runs.
        if (_playerController.PlayerMomentum == PlayerMomentum.Fast || _playerController.PlayerActor.InCombat)
        {
            // Starts an outward zoom only when not already zoomed out and no outward routine is
            // running; a running inward routine is stopped and replaced. The target is MinZoom
            // times (1 + PunchoutIncrease): 10 and 0.5 give 15.
            if (!_zoomedOut && (_zoomRoutine == null || !_zoomRoutineOut))
            {
                if (_zoomRoutine != null) StopCoroutine(_zoomRoutine);
                _zoomRoutineOut = true;
                _zoomRoutine = StartCoroutine(ChangeZoom((_configuration.MinZoom + (_configuration.MinZoom * _configuration.PunchoutIncrease)),true));
            }
        }
        // This mirrors the outward case and returns to MinZoom once the player is neither fast nor
        // in combat.
        if (_playerController.PlayerMomentum != PlayerMomentum.Fast && !(_playerController.PlayerActor.InCombat) && _zoomedOut && (_zoomRoutine == null || _zoomRoutineOut))
        {
            if (_zoomRoutine != null) StopCoroutine(_zoomRoutine);
            _zoomRoutineOut = false;
            _zoomRoutine = StartCoroutine(ChangeZoom(_configuration.MinZoom,false));
        }

        if(_animator != null)
        {
            _animator.SetInteger("TerrorState", _characterUpdateHandler.GetTerrorState());
        }

        camera.orthographicSize = zoom;
        CameraTwo.orthographicSize = zoom;

        _trans.rotation = Quaternion.identity;
    }

    IEnumerator ChangeZoom(float targetZoom, bool zoomingOut)
    {
        float curTime = 0;
        float startZoom = zoom;

        // The current skybox scale is captured, so a zoom that interrupts another continues from
        // where that one stopped.
        Vector3 skyboxZoom = Skybox.localScale;
        Vector3 skyboxDefault = new Vector3(1, 1, 1);

        // ZoomSpeed is a duration in seconds. Mathf.Lerp clamps t, so the last step lands exactly
        // on the target. With ZoomSpeed 0 the loop is skipped and only _zoomedOut changes.
        while (curTime < ZoomSpeed)
        {
            curTime += Time.deltaTime;

            zoom = Mathf.Lerp(startZoom, targetZoom, curTime / ZoomSpeed);

            if (zoomingOut)
            {
                // Zooming out scales the skybox and particles by the same (1 + PunchoutIncrease)
                // factor as the camera zoom.
                Particles.localScale = Skybox.localScale = Vector3.Lerp(skyboxZoom, skyboxDefault + (skyboxDefault * _configuration.PunchoutIncrease), curTime / ZoomSpeed);
            }
            else
            {
                Particles.localScale = Skybox.localScale = Vector3.Lerp(skyboxZoom, skyboxDefault, curTime / ZoomSpeed);
            }
            yield return null;
        }

        _zoomedOut = zoomingOut;
        _zoomRoutine = null;
    }

    public void ShakeCamera(float strength, float duration)
    {
        // Subscribing starts the coroutine. Overlapping shakes each overwrite _cameraShakeOffset.
        Observable.FromCoroutine(()=>this.ProcessCameraShake(strength, duration)).Subscribe();
    }

    private IEnumerator ProcessCameraShake(float strength, float duration)
    {
        float curTime = 0;

        while (curTime < duration)
        {
            curTime += Time.fixedDeltaTime;
            _cameraShakeOffset = new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength));

            yield return null;
        }

        // Resetting the offset stops the jitter that FixedUpdate adds.
        _cameraShakeOffset = Vector3.zero;
    }
    
    public void SetTerrorState(int terrorState)
    {
        // When an animator is set, LateUpdate overwrites this every frame with the update
        // handler's terror state.
        _animator.SetInteger("TerrorState", terrorState);
    }
}
