// Stands in for TouchScript's GestureStateChangeEventArgs (plain stand-in).
using System;

namespace TouchScript.Gestures
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public GestureStateChangeEventArgs(Gesture.GestureState state)
		{
			State = state;
		}

		public Gesture.GestureState State { get; private set; }
	}
}
