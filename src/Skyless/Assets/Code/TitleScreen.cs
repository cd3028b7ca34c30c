/*
 * Drives the title scene as a Unity MonoBehaviour whose services are injected by Zenject. Start
 * initialises DLC data, Steam outside the editor, game state and sound effects. It then goes
 * straight to the title screen when the idents were already viewed or in the editor. Otherwise it
 * plays the ident video and then the disclaimer timeline as chained coroutines, each skippable
 * with Space, and crossfades into LoadTitleScreen. On that ident path an advert feed is also
 * fetched, deserialised and its image downloaded, and the sprite and link are stored on the title
 * screen controller. LoadRepos runs a caller's action once the repository manager is ready.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Playables;
using UnityEngine.Video;
using Zenject;
using Rewired;

namespace Skyless.Assets.Code
{
    public class TitleScreen : MonoBehaviour
    {
        [Inject]
        private ICharacterCreationController _characterCreationController = null;

        [Inject]
        private IDeathInterstitialController _deathController = null;

        [Inject]
        private IProspectRepository _prospectRepository = null;

        [Inject]
        private IBargainRepository _bargainRepository = null;

        [Inject]
        private ITitleScreenController _iTitleScreenController = null;

        [Inject]
        private IRepositoryManager _repositoryManager = null;

        [Inject]
        private ICharacterRepository _characterRepository = null;

        [Inject]
        private IDlcService _dlcService = null;

        [Inject]
        private IMusicService _musicService = null;

        [Inject]
        private ISFXService _sfxService = null;

        [Inject]
		private IConfiguration _configuration = null;

		[Inject]
        private IGameState _gameState = null;

        [Inject]
		private IJsonSerializer _jsonSerializer = null;

		[Inject]
		private IUIDirector _uiDirector = null;

		[Inject]
		private IFileHelper _fileHelper = null;

		[Inject]
		private ILogger _logger = null;

        [Inject]
        private IRuntimeInputHandler _runtimeInputHandler = null;

        [Inject]
        private IPreferencesService _preferencesService = null;

        private const string INIT_GAME = "Init Game";

        public VideoPlayer PriderelIdent;
		public PlayableDirector Disclaimer;
		public PlayableDirector Titlescreen;

		public GameObject IdentGO;
		public GameObject DisclaimerGO;
		public GameObject TitleGO;
		public GameObject AlphaNotesGO;

		public AdvertHandler AdvertHandler;
		public const string ADVERT_ENDPOINT = "http://www.advert-feed.example/feed/currentadvert";
		private const int WEB_REQUEST_TIMEOUT = 3;
		
		/// <summary>
		/// Maps each repository slug to a reader over its Resources bytes; WaitForRepos fills it
		/// and hands it to the repository manager. Dictionary.Add throws if a slug is already
		/// present.
		/// </summary>
		[HideInInspector]
		public Dictionary<string, BinaryReader> LoadedRepos = new Dictionary<string, BinaryReader>();

		/// <summary>
		/// Both request flags are reset at the start of each GetRequest and set when that request
		/// completes.
		/// </summary>
		private bool _requestFinished;
		private bool _requestErrorOccurred;

		private const string CONTROLLER_RESET_CHECK = "1.0.6.4.eb7aacc";

        private void Start()
        {
            _dlcService.InitDlcDictionary();

            if (!Application.isEditor)
            {
                if (!SteamManager.Initialized)
                {
                    SteamAPI.Init();
                }
            }

            SteamManager.DlcCheck(_dlcService);

            _gameState.InitGameStateReactiveProperties();
            Time.timeScale = 1;

            _sfxService.Init();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);
			_gameState.TitleScreen = true;

			// Setup sets HasViewedIdents, so idents play only until the title screen has been set
			// up once; the editor always skips them. No advert is requested on the skip path.
			if (_gameState.HasViewedIdents || Application.isEditor)
			{
				LoadTitleScreen();
			}
			else
			{
				GetAdvert();
				SetupInital();
				StartCoroutine(PlayIdent());
			}
		}

		private void RestoreDefaultControlsCheck()
		{
			Version versionReset = new Version(CONTROLLER_RESET_CHECK);
			Version v = new Version(_configuration.GameVersion);

			int result = versionReset.CompareTo(v);

			if (result > 0) // The controller reset is greater than the game version, so it hasn't run yet.
			{
				Debug.Log("Resetting Controls");
				IList<Player> players = ReInput.players.Players;
				for (int i = 0; i < players.Count; i++)
				{
					Player p = players[i];
					p.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
					p.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
					p.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
				}
			}
		}

		private void SetupInital()
		{
			IdentGO.SetActive(true);
			DisclaimerGO.SetActive(false);
			TitleGO.SetActive(false);
		}

		private IEnumerator PlayIdent()
		{
			// Waits for playback to begin first, because isPlaying is false before the video
			// starts and the second loop would otherwise end at once. Pressing Space stops the
			// video, which ends the second loop.
			while (!PriderelIdent.isPlaying)
			{
				yield return null;
			}

			while (PriderelIdent.isPlaying)
			{
				if (Input.GetKeyDown(KeyCode.Space))
				{
					PriderelIdent.Stop();
				}

				yield return null;
			}

			IdentGO.SetActive(false);
			// The disclaimer starts only after the ident object is hidden.
			StartCoroutine(PlayDisclaimer());
		}

		private void MacSkipDisclaimer()
		{
			Setup();
			DisclaimerGO.SetActive(false);
			TitleGO.SetActive(true);
		}

		private IEnumerator PlayDisclaimer()
		{
            DisclaimerGO.SetActive(true);
			Disclaimer.Play();

			// The director is polled until it reports Playing, for the same reason as the first
			// loop in PlayIdent.
			while (Disclaimer.state != PlayState.Playing)
			{
				yield return null;
			}

			while (Disclaimer.state == PlayState.Playing)
			{
				if (Input.GetKeyDown(KeyCode.Space))
				{
					Disclaimer.Stop();
				}

				yield return null;
			}

		    // Whether the disclaimer ends or is skipped, LoadTitleScreen runs as the callback of a
		    // medium crossfade.
		    _uiDirector.Crossfade(FadeTimes.Medium, LoadTitleScreen);
        }

		public void LoadTitleScreen()
		{
		    // A saved controller hardware id is matched against connected controllers. When none
		    // matches, the saved preference is cleared rather than kept.
		    if (!string.IsNullOrEmpty(_preferencesService.ControllerHardwareId))
		    {
		        Controller controller = ReInput.controllers.Controllers.FirstOrDefault(x => x.hardwareIdentifier == _preferencesService.ControllerHardwareId);
                if (controller != null)
		        {
		            SetupControllers(controller.id);
		        }
		        else
		        {
		            _preferencesService.ControllerHardwareId = string.Empty;
		        }
		    }

            Setup();
            DisclaimerGO.SetActive(false);
            TitleGO.SetActive(true);
            Titlescreen.Play();
        }

	    private void SetupControllers(int controllerId)
	    {
            // Assigns the joystick to player 0 and loads its saved data when a user data store
            // exists. Only then is input switched to gamepad mode.
            Player player = ReInput.players.GetPlayer(0);
            player.controllers.AddController(ControllerType.Joystick, controllerId, false);

            if (ReInput.userDataStore != null)
            {
                ReInput.userDataStore.LoadControllerData(player.id, ControllerType.Joystick, controllerId);
            }

            _runtimeInputHandler.ActivateGamepad();
        }

		public void LoadRepos(Action executeOnLoad)
		{
            // When the manager is already ready, the action runs synchronously. Otherwise the
            // manager is cleared and loading continues across frames in a coroutine.
            if (_repositoryManager.Ready)
            {
                executeOnLoad();
            }
            else
            {
                _repositoryManager.Clear();
                StartCoroutine(WaitForRepos(executeOnLoad));
            }
        }

		private IEnumerator WaitForRepos(Action executeOnLoad)
		{
			// In editor mode the manager initialises itself. Otherwise each slug's TextAsset is
			// loaded asynchronously from ResourcesDirectory/slug, one at a time, and wrapped in a
			// BinaryReader over an in-memory stream before the full dictionary is handed over.
			if (_configuration.EditorMode)
			{
				_repositoryManager.Initialise();
			}
			else
			{
				foreach (string repoSlug in _repositoryManager.ReturnRespositorySlugs())
				{
					ResourceRequest rr = Resources.LoadAsync<TextAsset>(_configuration.ResourcesDirectory + "/" + repoSlug);

					while (!rr.isDone)
					{
						yield return null;
					}

					Stream s = new MemoryStream(((TextAsset)rr.asset).bytes);
					LoadedRepos.Add(repoSlug, new BinaryReader(s));
				}

				_repositoryManager.InitialiseForResources(null, LoadedRepos);
			}

			// Both paths wait until the manager reports Ready, so executeOnLoad runs only after
			// loading has completed.
			while (!_repositoryManager.Ready)
			{
				yield return null;
			}

            executeOnLoad();
		}

		private void Setup()
		{
            // The advert is applied only if the controller already holds one when Setup runs; one
            // stored later is not pushed to AdvertHandler here.
            var snippet = _characterRepository.EnsurePresenceOfSnippets();
            _iTitleScreenController.InitTitleScreen(snippet, this);
            _iTitleScreenController.StoreDeathControllerReference(_deathController);
			_gameState.HasViewedIdents = true;

            if (_iTitleScreenController.NewAdvertExists() && AdvertHandler != null)
            {
                AdvertHandler.SetNewAdvert(_iTitleScreenController.ReturnNewAdvertsImage(), _iTitleScreenController.ReturnNewAdvertsUrl());
            }

            _musicService.PlayInterrupt(_musicService.TrackListing.Title, true);
        }
		
		public void GetAdvert()
		{
			StartCoroutine(GetRequest(ADVERT_ENDPOINT));
		}

		/// <summary>
		/// A deserialisation failure is logged and abandons the advert; the texture download starts
		/// only after a successful parse.
		/// </summary>
		public void Process(string json)
		{
			TitleScreenAdvert data = null;
			try
			{
				data = _jsonSerializer.Deserialize<TitleScreenAdvert>(json);
			}
			catch(Exception e)
			{
				Debug.Log("Advert Exception: " + e.Message);
				return;
			}

			StartCoroutine(GetTexture(data));
		}

		private IEnumerator GetTexture(TitleScreenAdvert data)
		{
			UnityWebRequest www = UnityWebRequestTexture.GetTexture(data.Image);
            // UnityWebRequest.timeout is in seconds, so the image request aborts after
            // WEB_REQUEST_TIMEOUT seconds.
            www.timeout = WEB_REQUEST_TIMEOUT;
			yield return www.Send();

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
			}
			else
			{
				Texture2D loadedTexture = DownloadHandlerTexture.GetContent(www);
				// Textures 30 pixels wide or narrower are discarded. An accepted image is decoded
				// again from the raw response bytes into a new texture and wrapped in a full-size
				// sprite with a centred pivot and 100 pixels per unit.
				if (loadedTexture != null && loadedTexture.width > 30)
				{
					Texture2D cachedTexture = new Texture2D(loadedTexture.width, loadedTexture.height);
					cachedTexture.LoadImage(www.downloadHandler.data);
					_iTitleScreenController.StoreNewAdvert(Sprite.Create(cachedTexture, new Rect(0f, 0f, cachedTexture.width, cachedTexture.height), new Vector2(0.5f, 0.5f), 100f), data.Url);
				}
			}
		}

		private IEnumerator GetRequest(string url)
		{
			_requestFinished = false;
			_requestErrorOccurred = false;
			UnityWebRequest request = UnityWebRequest.Get(url);
            request.timeout = WEB_REQUEST_TIMEOUT;
			yield return request.Send();

			_requestFinished = true;
			// Network errors and any status other than 200 set the error flag. Only the body of a
			// 200 response reaches Process.
			if (request.isNetworkError)
			{
				Debug.Log("Something went wrong, and returned error: " + request.error);
				_requestErrorOccurred = true;
			}
			else
			{
				if (request.responseCode == 200)
				{

				}
				else
				{
					Debug.Log("Request failed (status:" + request.responseCode + ")");
					_requestErrorOccurred = true;
				}

				if (!_requestErrorOccurred)
				{
					Process(request.downloadHandler.text);
				}
			}
		}
	}
}
