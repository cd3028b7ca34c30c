using Skyless.Assets.Code.Skyless.Game.Config;
using UnityEngine;
using Zenject;

/// <summary>
/// The chart's camera: zoomI is its orthographic size, which the zoom buttons step between the
/// configured minimum and maximum chart zoom.
/// </summary>
public class ChartCamera : MonoBehaviour
{
    [Inject]
    private IConfiguration _configuration;

    public float ZoomStep = 1.5f;
    public float LandmarkScalingThreshold = 0.5f;
    public float zoomI;

    private Camera _camera;

    public Camera GetCamera()
    {
        if (_camera == null)
        {
            _camera = GetComponent<Camera>() ?? gameObject.AddComponent<Camera>();
        }
        return _camera;
    }

    private void Start()
    {
        if (zoomI <= 0)
        {
            zoomI = _configuration.MaxChartZoom;
        }
        Apply();
    }

    public void ZoomInButton()
    {
        zoomI = Mathf.Max(_configuration.MinChartZoom, zoomI / ZoomStep);
        Apply();
    }

    public void ZoomOutButton()
    {
        zoomI = Mathf.Min(_configuration.MaxChartZoom, zoomI * ZoomStep);
        Apply();
    }

    private void Apply()
    {
        var camera = GetCamera();
        camera.orthographicSize = zoomI;
    }
}
