// Stands in for TouchScript's TapGesture (plain stand-in): TouchManager.Tap ends it and raises Tapped.
using System;

namespace TouchScript.Gestures
{
	public class TapGesture : Gesture
	{
		public event EventHandler<EventArgs> Tapped;

		public float TimeLimit;

		protected override void OnRecognized()
		{
			if (Tapped != null)
			{
				Tapped(this, EventArgs.Empty);
			}
		}
	}
}
