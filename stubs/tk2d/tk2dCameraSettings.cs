// Stands in for 2D Toolkit's tk2dCameraSettings (plain stand-in).
public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 1;
}
