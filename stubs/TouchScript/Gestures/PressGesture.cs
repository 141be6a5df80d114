// Stands in for TouchScript's PressGesture (plain stand-in): TouchManager.Press ends it.
namespace TouchScript.Gestures
{
	public class PressGesture : Gesture
	{
	}
}
