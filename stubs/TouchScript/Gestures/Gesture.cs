// Stands in for TouchScript's Gesture (plain stand-in): a component whose state the host's input (TouchManager.Tap/Press/Release/Pan) changes.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Possible,
			Began,
			Changed,
			Ended
		}

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		public bool IgnoreChildren;

		public GestureState State { get; private set; }

		internal void SetState(GestureState state)
		{
			State = state;
			if (StateChanged != null)
			{
				StateChanged(this, new GestureStateChangeEventArgs(state));
			}
			if (state == GestureState.Ended)
			{
				OnRecognized();
				State = GestureState.Possible;
			}
		}

		protected virtual void OnRecognized()
		{
		}
	}
}
