using System;
using System.Collections;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Rewired;
using Skyless.Assets.Code.Skyless.Art.Managers;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// The player's ship: it carries the equipped locomotive (whose handling it takes over), flies
/// by player 0's Vertical and Horizontal axes while undocked, fires the weapons fitted to its
/// slots with Fire1 and Fire2, takes hits off the hull, docks and warps. Under way it burns
/// fuel and its crew's terror grows in the dark; its keys toggle the headlight, launch the scout,
/// interact with the discovery in range and open the chart.
/// </summary>
public class PlayerController : Actor
{
    private const float SlowShare = 0.05f;
    private const float MediumShare = 0.4f;
    private const float FastShare = 0.75f;
    private const float NotificationStagger = 0.5f;
    /// <summary>
    /// Out of port the sky is dark: the terror state the handler starts from, before it adds to it
    /// for a crew that does not fill the quarters and for a dark headlight.
    /// </summary>
    private const int DarkTerrorState = 1;

    [Inject]
    public ICharacterService _characterService;

    [Inject]
    private IConfiguration _config;

    [Inject]
    private IOnScreenMessageService _messageService;

    [Inject]
    private IWorldDataRepository _worldDataRepository;

    [Inject]
    private IWorldGenerator _worldGenerator;

    [Inject]
    private ICharacterUpdateHandler _characterUpdateHandler;

    [Inject]
    private IAvailableDiscoveries _availableDiscoveries;

    [Inject]
    private IScoutService _scoutService;

    [Inject]
    private IChartController _chartController;

    [Inject]
    private ICharacterObservable _characterObservable;

    [Inject]
    private IWellKnownQualityProvider _wellKnownQualityProvider;

    [Inject]
    private IStoryletController _storyletController;

    [Inject]
    private DiContainer _container;

    public Transform PrefabContainer;
    public GameObject Headlight;

    [HideInInspector]
    public string WarpPortName;

    private LocomotiveProperties _locomotive;
    private PlayerAnimationManager _animationManager;
    private bool _lightsOn = true;

    public Transform Trans => transform;

    public DockingState DockingState { get; private set; }

    public bool LightsOn
    {
        get { return _lightsOn; }
        set
        {
            _lightsOn = value;
            _gameState.PlayerHeadlightOff = !value;
            if (Headlight != null)
            {
                Headlight.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Speed as a share of MaxSpeed: under 5% is None, then Slow, Medium from 40%, Fast from 75%.
    /// </summary>
    public PlayerMomentum CurrentMomentum
    {
        get
        {
            if (ActorRb == null || MaxSpeed <= 0)
            {
                return PlayerMomentum.None;
            }
            var share = ActorRb.velocity.magnitude / MaxSpeed;
            if (share >= FastShare) return PlayerMomentum.Fast;
            if (share >= MediumShare) return PlayerMomentum.Medium;
            if (share >= SlowShare) return PlayerMomentum.Slow;
            return PlayerMomentum.None;
        }
    }

    /// <summary>
    /// True while an agent that is after the player is within the configured combat distance.
    /// </summary>
    public bool InCombat
    {
        get
        {
            return FindObjectsOfType<AgentController>().Any(x => x.CurrentPassion == gameObject
                && Vector2.Distance(x.transform.position, transform.position) <= _config.InCombatCheckDistance);
        }
    }

    /// <summary>
    /// The ship is made by the project's factory and need not sit in a scene that the return to
    /// the title screen unloads: like the discoveries, it goes itself then. It carries the Player
    /// tag that ports, discoveries and projectiles look for on its collider.
    /// </summary>
    protected override void Start()
    {
        gameObject.tag = TagName.Player.ToString();
        _gameState.PlayerHeadlightOff = !_lightsOn;
        base.Start();
        _gameState.ReturningToTitleScreen.Where(x => x).Take(1).Subscribe(x => Destroy(gameObject)).AddTo(this);
        StartCombat();
    }

    /// <summary>
    /// The ship's shots are aimed at agents. The weapons fitted are mounted, and mounted again when
    /// the fittings change; a hull that is gone wrecks the ship.
    /// </summary>
    private void StartCombat()
    {
        TargetLayer = TagName.Agent.ToString();
        MountWeapons();
        _characterObservable.WhenEquipmentChange.Subscribe(x => MountWeapons()).AddTo(this);
        _characterObservable.WhenHullChange.Where(x => x <= 0).Subscribe(x => Wreck()).AddTo(this);
    }

    /// <summary>
    /// The first weapon fitted to a weapon slot of each rank is mounted on the locomotive's mount
    /// of that rank: the primary fires with Fire1, the secondary with Fire2.
    /// </summary>
    private void MountWeapons()
    {
        PrimaryWeapon = Mount(PrimaryWeapon, SlotType.Primary, _locomotive == null ? null : _locomotive.PrimaryMount);
        SecondaryWeapon = Mount(SecondaryWeapon, SlotType.Secondary, _locomotive == null ? null : _locomotive.SecondaryMount);
    }

    private Armament Mount(Armament mounted, SlotType rank, Transform mount)
    {
        var fitted = _characterService.GetArmament(rank) as Armament;
        if (mounted != null && fitted != null && mounted.QualityId == fitted.QualityId)
        {
            return mounted;
        }
        if (mounted != null)
        {
            Destroy(mounted.gameObject);
        }
        return fitted == null ? null : _container.InstantiatePrefabForComponent<Armament>(fitted.gameObject, mount != null ? mount : transform);
    }

    /// <summary>
    /// A hit (a shot, a blast, a ram, an aura) pushes the ship and takes its damage off the hull.
    /// </summary>
    public override void ReceivedDamage(int damage, Vector2 force, Actor firingActor = null)
    {
        base.ReceivedDamage(damage, force, firingActor);
        _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -damage);
    }

    /// <summary>
    /// The hull is gone: the ship flies no more, and the storylet that must follow is brought up.
    /// </summary>
    private void Wreck()
    {
        if (Dying)
        {
            return;
        }
        Dying = true;
        SteeringOverride(0, 0);
        _storyletController.StoryletCheck();
    }

    /// <summary>
    /// Mounts the locomotive under the prefab container and takes over its handling. The model
    /// carries the ship's collider with the Player tag, so a swapped model leaves and enters the
    /// port's trigger again, which ends the change of locomotive there.
    /// </summary>
    public void AddLocomotive(LocomotiveProperties locomotive)
    {
        _locomotive = locomotive;
        locomotive.gameObject.tag = TagName.Player.ToString();
        locomotive.Trans.SetParent(PrefabContainer != null ? PrefabContainer : transform, false);
        ForwardThrust = locomotive.ForwardThrust;
        BackwardThrust = locomotive.BackwardThrust;
        AngularThrust = locomotive.AngularThrust;
        MaxSpeed = locomotive.MaxSpeed;
        Mass = locomotive.Mass;
        _animationManager = locomotive.GetComponentInChildren<PlayerAnimationManager>();
        if (ActorRb != null)
        {
            ActorRb.mass = Mass;
        }
        EnsureWeaponsStayEquippedWhenChangingLocomotives();
    }

    /// <summary>
    /// Keeps the weapons on the locomotive's mounts after it has been swapped.
    /// </summary>
    public void EnsureWeaponsStayEquippedWhenChangingLocomotives()
    {
        if (_locomotive == null)
        {
            return;
        }
        if (PrimaryWeapon != null && _locomotive.PrimaryMount != null)
        {
            PrimaryWeapon.transform.SetParent(_locomotive.PrimaryMount, false);
        }
        if (SecondaryWeapon != null && _locomotive.SecondaryMount != null)
        {
            SecondaryWeapon.transform.SetParent(_locomotive.SecondaryMount, false);
        }
    }

    public void EnablePlayer(Vector3 position)
    {
        transform.position = position;
        gameObject.SetActive(true);
        Setup();
        DockingState = DockingState.Undocked;
    }

    public void ResetPlayer()
    {
        Dying = false;
        SteeringOverride(0, 0);
        if (ActorRb != null)
        {
            ActorRb.velocity = Vector2.zero;
            ActorRb.angularVelocity = 0;
        }
        DockingState = DockingState.Undocked;
    }

    /// <summary>
    /// Moves the ship to the loaded port named WarpPortName; false when no such port is loaded.
    /// </summary>
    public bool TryToWarp()
    {
        var port = FindObjectsOfType<PortBehaviour>().FirstOrDefault(x => x.LandmarkName == WarpPortName);
        if (port == null)
        {
            return false;
        }
        transform.position = port.transform.position;
        if (ActorRb != null)
        {
            ActorRb.velocity = Vector2.zero;
        }
        return true;
    }

    /// <summary>
    /// Takes the ship to the centre of the named region, loading that region first.
    /// </summary>
    public void Warp(string regionName)
    {
        var regionData = _worldDataRepository.GetAllRegions().FirstOrDefault(x => x.Name == regionName);
        if (regionData == null)
        {
            Debug.LogWarning("No region named " + regionName);
            return;
        }
        var world = _characterService.CurrentCharacter.GeneratedWorld;
        var region = world.Regions.FirstOrDefault(x => x.Id == regionData.Id);
        if (region == null)
        {
            return;
        }
        // the captain is in the region's centre once the ship is there (the world manager reads the region with the
        // ship's position); the centre is found, and shown on the chart, as a segment flown into is
        _worldGenerator.LoadRegion(region, null, () =>
        {
            world.UpdateCharacterPosition(region.Segments[0][0]);
            EnablePlayer(regionData.Position);
        });
    }

    /// <summary>
    /// The ship is brought to rest in the port and lies docked there; thrust takes it out again,
    /// and leaving the port's trigger undocks it.
    /// </summary>
    public void PrepareToDock(PortBehaviour dock)
    {
        DockingState = DockingState.Docking;
        SteeringOverride(0, 0);
        Stop();
        if (dock.DockAnimation != null)
        {
            dock.DockAnimation.SetTrigger("Dock");
        }
        if (dock.DockingAudio != null)
        {
            dock.DockingAudio.PlayRandom();
        }
        DockingState = DockingState.Docked;
    }

    public void PrepareToDockAtDiscovery(Animator dockAnimator, RandomClip dockAudio, GameObject dock)
    {
        DockingState = DockingState.Docking;
        SteeringOverride(0, 0);
        dockAnimator.SetTrigger("Dock");
        dockAudio.PlayRandom();
        transform.position = new Vector3(dock.transform.position.x, dock.transform.position.y, transform.position.z);
        Stop();
        DockingState = DockingState.Docked;
    }

    private void Stop()
    {
        if (ActorRb != null)
        {
            ActorRb.velocity = Vector2.zero;
            ActorRb.angularVelocity = 0;
        }
    }

    public void SetAsUndocked()
    {
        DockingState = DockingState.Undocked;
    }

    /// <summary>
    /// Shows the change of a quality over the ship; the index staggers several in a row.
    /// </summary>
    public void ShowQualityNotification(Quality quality, int amount, int index)
    {
        StartCoroutine(Notify((amount >= 0 ? "+" : string.Empty) + amount + " " + quality.Name, index * NotificationStagger));
    }

    protected override void Update()
    {
        base.Update();
        var input = ReInput.players.GetPlayer(0);
        // The chart and the interaction answer their keys while time stands still too: the chart
        // closes on its key, and the interaction hears the key's release after a storylet opened.
        if (input.GetButtonDown((int)ControlOption.Chart) && !_gameState.CannotChangeStorylet.Value)
        {
            _chartController.ToggleChart();
        }
        if (input.GetButtonDown((int)ControlOption.Interact) && _availableDiscoveries.CanInteract(false))
        {
            _availableDiscoveries.InteractWith();
        }
        if (input.GetButtonUp((int)ControlOption.Interact))
        {
            _availableDiscoveries.CanInteract(true);
        }
        if (!_actorReady || DockingState == DockingState.Docking || _gameState.TimeStopped)
        {
            SteeringOverride(0, 0);
            return;
        }
        if (input.GetButtonDown((int)ControlOption.LightToggle))
        {
            LightsOn = !LightsOn;
        }
        if (input.GetButtonDown((int)ControlOption.Scout))
        {
            _scoutService.LaunchScout();
        }
        if (CurrentMomentum != PlayerMomentum.None)
        {
            _characterUpdateHandler.FuelReduction(Time.deltaTime);
        }
        _characterUpdateHandler.TerrorIncrease(Time.deltaTime, DarkTerrorState, LightsOn);
        var vertical = input.GetAxis((int)ControlOption.Vertical);
        _targetSpeed = vertical * (vertical >= 0 ? ForwardThrust : BackwardThrust);
        _angularThruster = input.GetAxis((int)ControlOption.Horizontal);
        _leftLateralOn = input.GetButton((int)ControlOption.LateralThrustLeft);
        _rightLateralOn = input.GetButton((int)ControlOption.LateralThrustRight);
        UpdateCombat(input);
    }

    /// <summary>
    /// Fire1 and Fire2 fire the mounted weapons while undocked; an overheat runs its course.
    /// </summary>
    private void UpdateCombat(Rewired.Player input)
    {
        if (DockingState == DockingState.Undocked && !Dying)
        {
            if (input.GetButton((int)ControlOption.Fire1) && PrimaryWeapon != null)
            {
                FireWeapon(true);
            }
            if (input.GetButton((int)ControlOption.Fire2) && SecondaryWeapon != null)
            {
                FireWeapon(false);
            }
        }
        if (_characterUpdateHandler.IsPlayerOverheated() || _characterUpdateHandler.IsPlayerRecovering())
        {
            _characterUpdateHandler.OverheatStateUpdate(Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (_actorReady && ActorRb != null && !Dying)
        {
            PhysicsUpdate(Time.fixedDeltaTime);
        }
    }

    protected override void UpdateAudioAndAnimation()
    {
        if (_animationManager == null)
        {
            return;
        }
        _animationManager.Turn = _angularThruster;
        _animationManager.Acceleration = _targetSpeed;
        _animationManager.Thrust = (_rightLateralOn ? 1 : 0) - (_leftLateralOn ? 1 : 0);
    }

    private IEnumerator Notify(string text, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        _messageService.Display(text, true);
    }
}
