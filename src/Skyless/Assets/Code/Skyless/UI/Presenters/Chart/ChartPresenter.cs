/*
 * Drives the chart window. It wires the zoom, close, legend and region-arrow buttons, places and
 * scales the character marker, and draws circles and connections with Vectrosity on the "Chart"
 * layer. Show stores a region-change callback, points the zoom buttons at the chart camera,
 * subscribes once to gamepad changes and pauses the game. Hide undoes the pause only if Show was
 * the one that paused. SetRegion invokes the callback stored by Show, so Show must run first. The
 * region arrows step through indices 0 to 3 of BaseGameRegions, skipping unavailable regions
 * between the ends.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Config;
using ModestTree;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectrosity;
using Zenject;
using Candlelight.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{
    public class ChartPresenter : Presenter, IChartPresenter
    {
        public Transform SceneRoot;
        public Transform Character;
        public UnityEngine.Camera ChartCamera;
        public ChartCamera ChartCameraScript;

        public Texture LineTexture;
        public Texture DottedLineTexture;
        public Color LineColor;

        public Button ZoomOutButton;
        public Button ZoomInButton;
        public Button CloseButton;
        
        public GameObject GamepadZoomout;
        public GameObject GamepadZoomin;
        public GameObject GamepadBack;

        public GameObject LegendFooterObjects;
        public GridLayoutGroup ZoomGrid;
        
        [Header("Audio")]
        public AudioClip Zoom;
        public AudioClip Close;

        /// <summary>
        /// Used only as the starting capacity of the point list in CreateCircle.
        /// </summary>
        public int CircleSegments = 60;
        public float LineWidth = 5;

        [Header("Legend")]
        public HyperText RegionName;
        public Animator Animator;
        public GameObject ChartLegendIcons;

        public Button LegendExpand;

        public Button RightArrow;
        public Button LeftArrow;

        /// <summary>
        /// Index into BaseGameRegions, kept between 0 and 3 by ChangeRegion and the arrow states.
        /// </summary>
        private int _viewingRegion;
        private static string ANIM_EXPANDED = "Expanded";
        private float relativeUnit;

        [Inject] private IGameState _gameState;
        [Inject] private IPreferencesService _preferences;
        [Inject] private IConfiguration _configuration;

        /// <summary>
        /// Holds the gamepad subscriptions made in Show; OnDestroy disposes each of them.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Makes Show add its subscriptions only on the first call, even though Show can run many
        /// times.
        /// </summary>
        private bool _triggersSet;
        /// <summary>
        /// Records that the game was already paused when Show ran, so that Hide leaves it paused.
        /// </summary>
        private bool _wasPausedAlready;
        private Action<int, bool> _regionChangeCallback;
        
        ChartCamera IChartPresenter.ChartCameraScript => ChartCameraScript;

        Transform IChartPresenter.Character
        {
            get { return Character; }
        }
        
        Button IChartPresenter.ZoomOutButton => ZoomOutButton;

        Button IChartPresenter.ZoomInButton => ZoomInButton;

        Button IChartPresenter.CloseButton => CloseButton;

        GameObject IChartPresenter.GamepadZoomout
        {
            get { return GamepadZoomout; }
            set { GamepadZoomout = value; }
        }

        GameObject IChartPresenter.GamepadZoomin
        {
            get { return GamepadZoomin; }
            set { GamepadZoomin = value; }
        }

        GameObject IChartPresenter.GamepadBack
        {
            get { return GamepadBack; }
            set { GamepadBack = value; }
        }

        GridLayoutGroup IChartPresenter.ZoomGrid
        {
            get { return ZoomGrid; }
            set { ZoomGrid = value; }
        }

        public Transform GetSceneRoot()
        {
            return SceneRoot;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Chart/ChartWindow";

        /// <summary>
        /// Start adds the sounds that play on zoom and close clicks. It also binds the legend
        /// toggle and the two region arrows.
        /// </summary>
        private void Start()
        {
            ZoomOutButton.onClick.AddListener(() =>
            {
                AudioManager.Play(Zoom, false);
            });
            ZoomInButton.onClick.AddListener(() =>
            {
                AudioManager.Play(Zoom, false);
            });
            CloseButton.onClick.AddListener(() =>
            {
                AudioManager.Play(AudioManager.SFXList.ChartClose, false);
            });
            LegendExpand.SetOnClick(Expanded);
            RightArrow.SetOnClick(() => ChangeRegion(false));
            LeftArrow.SetOnClick(() => ChangeRegion(true));
            
        }

        public void Expanded()
        {
            // Flips the stored preference between 1 and 0; any value other than 1 becomes 1. For
            // example, 0 becomes 1, 1 becomes 0 and 2 becomes 1.
            _preferences.ChartLegend = _preferences.ChartLegend == 1 ? 0 : 1;
            ChartLegendIcons.SetActive(_preferences.ChartLegend == 1);
            Animator.SetBool(ANIM_EXPANDED, _preferences.ChartLegend == 1);
        }

        public override void OnDestroy()
        {
            _disposables.ForEach(x => x.Dispose());
            base.OnDestroy();
        }

        /// <summary>
        /// Sets the marker's position and its rotation about the z axis. While the camera's zoomI
        /// is below MaxChartZoom × LandmarkScalingThreshold, the scale follows zoomI. With values
        /// of 10 and 0.5, the scale follows zoom up to 5 and then keeps its last value.
        /// </summary>
        public void SetPlayerPosition(Vector2 pos, float angle)
        {
            Character.transform.localPosition = pos;
            Character.transform.localEulerAngles = new Vector3(0f, 0f, angle);

            var camera = ChartCameraScript;
            if (camera.zoomI < _configuration.MaxChartZoom * camera.LandmarkScalingThreshold)
            {
                var charSize = camera.zoomI;
                Character.transform.localScale = new Vector3(charSize, charSize, charSize);
            }
        }

        /// <summary>
        /// Left lowers the index and right raises it. Nothing happens at an end. The loop keeps
        /// stepping past unavailable regions but stops at index 0 or 3 whatever their availability.
        /// For example, going right from 0 with region 1 unavailable and region 2 available lands
        /// on 2. Going right from 1 with regions 2 and 3 unavailable lands on 3.
        /// </summary>
        public void ChangeRegion(bool left)
        {
            var max = 3;
            if((_viewingRegion == max && !left) || (_viewingRegion == 0 && left))
                return;

            do
            {
                _viewingRegion = _viewingRegion + (left ? -1 : 1);
            } while (!_configuration.BaseGameRegions[_viewingRegion].Available && _viewingRegion < max && _viewingRegion > 0);
            SetRegion(_viewingRegion, true);
        }

        public void SetRegion(int region, bool cameraTween)
        {
            _viewingRegion = region;
            var max = 3;
            // Each arrow is disabled at its end of the range, which keeps ChangeRegion from being
            // asked to step past it.
            LeftArrow.interactable = !(region == 0);
            RightArrow.interactable = !(region == max);
            RegionName.text = SpaceRegionName(_configuration.BaseGameRegions[_viewingRegion].Name);
            // Throws if Show has not yet stored a callback.
            _regionChangeCallback(region, cameraTween);
        }
        /// <summary>
        /// Inserts a space before each capital letter not already preceded by a space, and always
        /// keeps the first character as is. "NorthSea" becomes "North Sea", "North Sea" is
        /// unchanged and "ABC" becomes "A B C". The doubled capacity covers the worst case of one
        /// space per character.
        /// </summary>
        private string SpaceRegionName(string text)
        {
            if(string.IsNullOrEmpty(text))
                return string.Empty;
     
            var newText = new System.Text.StringBuilder(text.Length * 2);
            newText.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if(char.IsUpper(text[i]) && text[i-1] != ' ')
                    newText.Append(' ');
                newText.Append(text[i]);
            }

            return newText.ToString();
        }
        public void Show(Action<int, bool> regionChangeCallback)
        {
            _regionChangeCallback = regionChangeCallback;
            ChartLegendIcons.SetActive(_preferences.ChartLegend == 1);
            Animator.SetBool(ANIM_EXPANDED, _preferences.ChartLegend == 1);
            ZoomOutButton.SetOnClick(ChartCameraScript.ZoomOutButton);
            ZoomInButton.SetOnClick(ChartCameraScript.ZoomInButton);
            gameObject.SetActive(true);
            Character.SetAsLastSibling();

            // Both filtered streams call the same method, which reads the current value itself, so
            // any gamepad state that reaches these subscribers re-applies the layout.
            if (!_triggersSet)
            {
                _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => ConfigureButtonLayout()));
                _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => ConfigureButtonLayout()));
                _triggersSet = true;
            }
            
            // Pausing is left to the state that existed before, so closing the chart does not
            // unpause a game that was paused for another reason.
            if (_gameState.GamePaused.Value)
                _wasPausedAlready = true;
            else
                _gameState.GamePaused.Value = true;
        }

        /// <summary>
        /// Gamepad mode widens the zoom button spacing from 20 to 50 to make room for the prompt
        /// icons, and it shows the footer legend objects.
        /// </summary>
        private void ConfigureButtonLayout()
        {
            if(!_gameState.GamepadActive.Value)
            {
                ZoomGrid.spacing = new Vector2(20, 0);
                GamepadZoomin.SetActive(false);
                GamepadZoomout.SetActive(false);
                GamepadBack.SetActive(false);
                LegendFooterObjects.SetActive(false);
            }
            else
            {
                ZoomGrid.spacing = new Vector2(50, 0);
                GamepadZoomin.SetActive(true);
                GamepadZoomout.SetActive(true);
                GamepadBack.SetActive(true);
                LegendFooterObjects.SetActive(true);
            }
        }

        /// <summary>
        /// Releases the pause only if Show set it, then clears the flag for the next Show.
        /// </summary>
        public void Hide()
        {
            if(_wasPausedAlready)
                _wasPausedAlready = false;
            else
                _gameState.GamePaused.Value = false;

            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Creates an empty line with room for CircleSegments points. An outer circle uses the
        /// solid texture at scale 1 and an inner one the dotted texture at scale 2. SetCamera3D
        /// sets the camera Vectrosity uses for all 3D lines, so it has to come before Draw3D.
        /// </summary>
        public VectorLine CreateCircle(bool isOuter)
        {
            var points = new List<Vector3>(CircleSegments);
            var line = new VectorLine("Circle", points, isOuter ? LineTexture : DottedLineTexture, LineWidth, LineType.Continuous, Joins.Weld);
            line.textureScale = isOuter ? 1 : 2;
            line.color = LineColor;
            line.layer = LayerMask.NameToLayer("Chart");
            VectorLine.SetCamera3D(ChartCamera);
            line.Draw3D();
            
            return line;
        }

        /// <summary>
        /// Draws a two-point connection on the "Chart" layer. It does not set the Vectrosity
        /// camera, so it draws with the last camera set, such as the one CreateCircle sets.
        /// </summary>
        public VectorLine CreateLine(Vector3 start, Vector3 end)
        {
            var points = new List<Vector3>(2);
            points.Add(start); 
            points.Add(end);
            var line = new VectorLine("Connection", points, LineTexture, LineWidth);
            line.layer = LayerMask.NameToLayer("Chart");
            
            line.Draw3D();
            
            return line;
        }
    }
}
