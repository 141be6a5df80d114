// Stands in for TouchScript's SimplePanGesture (plain stand-in): the base of PanGesture with its threshold axis.
namespace TouchScript.Gestures.Simple
{
	public abstract class SimplePanGesture : Gesture
	{
		public enum Axis
		{
			OnlyX,
			OnlyY
		}

		public Axis ThresholdAxis { get; set; }
	}
}
