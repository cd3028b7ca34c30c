using UnityEngine;

/// <summary>
/// Mirrors the base camera's orthographic size each frame.
/// </summary>
public class CameraCopier : MonoBehaviour {

    public Camera BaseCamera;
    private Camera Camera;

	// Use this for initialization
	void Start () {
        Camera = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
        if(BaseCamera != null)
        {
            Camera.orthographicSize = BaseCamera.orthographicSize;
        }
	}
}
