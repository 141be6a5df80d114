// Stands in for 2D Toolkit's tk2dCamera (plain stand-in): a camera whose native resolution is the engine's fixed screen, at one pixel per meter.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = Screen.width;
	public int nativeResolutionHeight = Screen.height;
	private readonly tk2dCameraSettings _cameraSettings = new tk2dCameraSettings();

	public tk2dCameraSettings CameraSettings
	{
		get { return _cameraSettings; }
	}

	// The visible area in world units, from the lower left corner.
	public Rect ScreenExtents
	{
		get
		{
			float ppm = _cameraSettings.orthographicPixelsPerMeter;
			return new Rect(0, 0, nativeResolutionWidth / ppm, nativeResolutionHeight / ppm);
		}
	}
}
