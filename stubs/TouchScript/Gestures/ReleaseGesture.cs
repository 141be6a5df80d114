// Stands in for TouchScript's ReleaseGesture (plain stand-in): TouchManager.Release ends it.
namespace TouchScript.Gestures
{
	public class ReleaseGesture : Gesture
	{
	}
}
