/*
 * Represents one landmark on the chart view. SetupSceneObject stores the landmark, its data, the
 * chart camera and the controller, chooses the active children and collider by landmark type,
 * looks up the export quality and sets the icon. Each frame, Update keeps any tooltip over the
 * landmark's screen position. Below a zoom threshold it also scales the object with the camera
 * zoom and fades the minor label. Pressed builds a port tooltip from discovery state, description,
 * export and bargain availability, then reports the press to the chart controller.
 * SetupSceneObject must run before Update or Pressed, because both read the fields it sets.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Tooltips;
using Skyless.Assets.Code.Skyless.Utilities;
using Sirenix.OdinInspector;

using TMPro;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UniRx;

using Zenject;

public class ChartLandmarkObject : SerializedMonoBehaviour
{
    [Inject]
    private TooltipFactory _tooltipFactory;
    [Inject]
    private IQualityRepository _qualityRepository;
    [Inject]
    private IProspectsAndBargainsService _prospectsAndBargainsService;
    [Inject]
    private IConfiguration _configuration;

    public TextMeshPro MajorLabelMesh;
    public TextMeshPro MinorLabelMesh;
    public GameObject LabelObject;

    public GameObject LandmarkGameObject;

    public SpriteRenderer LandmarkRenderer;

    public TooltipPresenter TooltipPresenter;

    public string InstanceId;//landmark data id

    private ChartCamera _chartCamera;

    private ChartController _chartController;

    private Landmark _landmark;
    
    private LandmarkData _landmarkData;

    private Quality exportQuality;

    private bool _scoutedAccurately;

    private bool _isDark;

    public float LabelFadeOutPoint = 2f;

    [TitleGroup("Icons")]
    public Dictionary<eIconType, Sprite> icons = new Dictionary<eIconType, Sprite>();

    public void SetupSceneObject(Landmark landmark, LandmarkData landmarkData, ChartCamera chartCamera, ChartController chartController, bool scoutedAccurately, bool isDark)
    {
        _isDark = isDark;
        _scoutedAccurately = scoutedAccurately;
        name = landmarkData.Name;
        _landmarkData = landmarkData;
        _landmark = landmark;
        InstanceId = landmarkData.ID;
        _chartController = chartController;
        _chartCamera = chartCamera;

        gameObject.GetComponent<Collider>().enabled = landmarkData.Type == LandmarkType.Port; //only ports keep their collider enabled
        LabelObject.SetActive(landmarkData.Type == LandmarkType.Label);
        LandmarkGameObject.SetActive(landmarkData.Type != LandmarkType.Label);

        if (landmarkData.Type == LandmarkType.Label)
        {
            MajorLabelMesh.gameObject.SetActive(landmarkData.LabelType == LabelBehavior.LabelType.Major);
            MinorLabelMesh.gameObject.SetActive(landmarkData.LabelType == LabelBehavior.LabelType.Minor);

            // Both meshes get the same text; only the one matching LabelType was activated above,
            // so only it shows.
            MajorLabelMesh.text = MinorLabelMesh.text = landmarkData.Label;
        }

        // An id of zero means there is no export: exportQuality stays null and the tooltip leaves
        // out the export line.
        if (landmarkData.ExportQualityId != 0)
        {
            exportQuality = _qualityRepository.Get(landmarkData.ExportQualityId);
        }

        UpdateIcon();
    }

    public void ScoutAccurately()
    {
        // This only sets the flag; the sprite changes when UpdateIcon is next called.
        _scoutedAccurately = true;
    }

    public void UpdateIcon()
    {
        if (_isDark)
        {
            // In dark mode only discovery counts: an undiscovered port or accurately scouted
            // landmark still shows the Dark icon. The icons dictionary must hold every IconType
            // used plus Dark and Mystery, or the indexer throws KeyNotFoundException.
            LandmarkRenderer.sprite = icons[_landmark.IsDiscovered ? _landmarkData.IconType : eIconType.Dark];
            return;
        }

        // Outside dark mode, ports always show their real icon; other landmarks show Mystery until
        // discovered or accurately scouted.
        bool extraColour = _landmarkData.Type == LandmarkType.Port || _landmark.IsDiscovered || _scoutedAccurately;
        LandmarkRenderer.sprite = icons[extraColour ? _landmarkData.IconType : eIconType.Mystery];
    }

    /// <summary>
    /// Starts true, so if the first scaled frame is above the fade threshold, a fade-out tween
    /// starts; below it, nothing happens.
    /// </summary>
    bool _fadedIn = true;

    public void Update()
    {
        if (TooltipPresenter != null)
        {
            TooltipPresenter.transform.position = _chartCamera.GetCamera().WorldToScreenPoint(transform.position);
        }

        // Scaling and fading only run below MaxChartZoom times LandmarkScalingThreshold. For
        // example, 10 and 0.5 limit them to zoomI under 5. Above that, scale and fade stay as they
        // were last set.
        if (_chartCamera.zoomI < _configuration.MaxChartZoom * _chartCamera.LandmarkScalingThreshold)
        {
            float sizeModifier = _chartCamera.zoomI;

            if (_landmarkData.LabelType != LabelBehavior.LabelType.Minor)// minor labels don't size
            {
                transform.localScale = new Vector3(sizeModifier, sizeModifier, sizeModifier);
            }

            bool fadein = sizeModifier < _configuration.LabelFadeThreshold;

            // A tween starts only when the fade state flips, not on every frame.
            if (fadein != _fadedIn)
            {
                Color c = fadein
                    ? new Color(MinorLabelMesh.color.r, MinorLabelMesh.color.g, MinorLabelMesh.color.b, 1)
                    : new Color(MinorLabelMesh.color.r, MinorLabelMesh.color.g, MinorLabelMesh.color.b, 0);
                // The one-second colour tween is set to independent update, so it ignores Unity's
                // time scale and still runs when time is scaled to zero.
                MinorLabelMesh.DOColor(c, 1).SetUpdate(UpdateType.Normal, true);
            }

            _fadedIn = fadein;
        }
    }

    public void Unpressed()
    {
        if (TooltipPresenter != null)
            TooltipPresenter.Hide();
    }

    public void Pressed()
    {
        ShowTooltip();

        _chartController.ObjectPressed(this);
    }

    private void ShowTooltip()
    {
        if (_landmarkData.Type == LandmarkType.Port)
        {
            if (TooltipPresenter == null)
            {
                // The tooltip is created on the first press under the controller's UI root and
                // reused after that.
                TooltipPresenter = _tooltipFactory.Create(_chartController.GetUiRoot());
            }

            Sprite icon = null;
            string text = string.Empty;
            if (_landmark.IsDiscovered)
            {
                if (_landmarkData.Description != string.Empty)
                {
                    text += "<i>" + _landmarkData.Description + "</i>";
                }
                if (exportQuality != null)
                {
                    icon = ImageHelper.GetIcon(exportQuality.Image, IconSize.Normal);
                    text += "\n\nExport: " + exportQuality.Name;
                }
                if (_prospectsAndBargainsService.DoesSettingHaveBargin(_landmarkData.SettingId))
                {
                    // MajorPort chooses the wording "Prospects" or "Bargains"; the line is wrapped
                    // in red rich-text colour.
                    text += "<color=#ff0000ff>" + "\n\nNew " + (_landmarkData.MajorPort ? "Prospects" : "Bargains") + " Available" + "</color>";
                }
            }
            else
            {
                // Undiscovered ports show only this generic line, with no description, export or
                // bargain info.
                text += "<i>Your scout has discovered something.</i>";
            }
            TooltipPresenter.Show(string.Empty, text);
        }
    }
}//Close class
