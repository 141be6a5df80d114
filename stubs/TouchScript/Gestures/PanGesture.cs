// Stands in for TouchScript's PanGesture (plain stand-in): TouchManager.Pan moves it by a delta in one step (Began, Changed, Ended).
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class PanGesture : SimplePanGesture
	{
		public Vector2 ScreenPosition { get; private set; }

		public Vector3 WorldDeltaPosition { get; private set; }

		public Vector3 LocalDeltaPosition { get; private set; }

		internal void Pan(Vector2 delta)
		{
			ScreenPosition = Vector2.zero;
			WorldDeltaPosition = LocalDeltaPosition = Vector3.zero;
			SetState(GestureState.Began);
			ScreenPosition = delta;
			WorldDeltaPosition = LocalDeltaPosition = delta;
			SetState(GestureState.Changed);
			SetState(GestureState.Ended);
		}
	}
}
