/*
 * Positions a skybox scene around the player. On start it registers with the skybox controller,
 * then waits in a coroutine until the current character is no longer awaiting placement. After
 * that it caches the main camera and initialises every child ParallaxLayer. Until the wait ends
 * the camera field stays null, so Update applies no zoom scaling.
 */
using System.Collections;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

public class SkyboxSceneBehaviour : MonoBehaviour
{
    [Inject]
    private ICharacterService _characterService;
    [Inject]
    private IGameState _gameState;
    [Inject]
    private ISkyboxController _skyboxController;
    [Inject]
    private IConfiguration _configuration;

    private Camera camera;

    public bool FollowZoom;

    public void Start()
    {
        // In play-test mode nothing registers or waits here unless Setup is called directly.
        if(_gameState.PlayTestMode)
            return;
        Setup();
    }

    public void Setup()
    {
        _skyboxController.LoadedSkybox(this);
        StartCoroutine(WaitForPlayer());
    }

    public void Update()
    {
        if (FollowZoom && camera != null)
        {           
            // Scale follows the ratio to the minimum zoom: an orthographic size of 20 with MinZoom
            // 10 doubles the skybox.
            float zoomLevel = camera.orthographicSize / _configuration.MinZoom;
            transform.localScale = Vector3.one * zoomLevel;
        }
    }

    IEnumerator WaitForPlayer()
    {
        while (_characterService.CurrentCharacter.PlayerAwaitingPlacement)
        {
            yield return null;

        }

        camera = Camera.main;
        GetComponentsInChildren<ParallaxLayer>().ForEach(x =>
        {
            x.InitPosition();        
            });

    }

}
