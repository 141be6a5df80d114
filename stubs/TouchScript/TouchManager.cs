// Stands in for TouchScript's TouchManager (plain stand-in): the touch layers, and the host's input entry points, which reach the
// active, enabled gestures of an object only while an input source (MobileInput or MouseInput) is enabled.
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.InputSources;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript
{
	public class TouchManager : MonoBehaviour
	{
		private static TouchManager _instance;
		private readonly List<CameraLayer2D> _layers = new List<CameraLayer2D>();

		public static TouchManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<TouchManager>();
					if (_instance == null)
					{
						_instance = new GameObject("TouchManager").AddComponent<TouchManager>();
						DontDestroyOnLoad(_instance.gameObject);
					}
				}
				return _instance;
			}
		}

		public IList<CameraLayer2D> Layers
		{
			get { return _layers; }
		}

		public void AddLayer(CameraLayer2D layer, int index)
		{
			_layers.Remove(layer);
			_layers.Insert(index, layer);
		}

		public void ChangeLayerIndex(int at, int to)
		{
			CameraLayer2D layer = _layers[at];
			_layers.RemoveAt(at);
			_layers.Insert(to, layer);
		}

		public static bool Tap(GameObject target)
		{
			return Raise<TapGesture>(target, g => g.SetState(Gesture.GestureState.Ended));
		}

		public static bool Press(GameObject target)
		{
			return Raise<PressGesture>(target, g => g.SetState(Gesture.GestureState.Ended));
		}

		public static bool Release(GameObject target)
		{
			return Raise<ReleaseGesture>(target, g => g.SetState(Gesture.GestureState.Ended));
		}

		// delta: screen pixels, which are world units at the tk2dCamera's one pixel per meter
		public static bool Pan(GameObject target, Vector2 delta)
		{
			return Raise<PanGesture>(target, g => g.Pan(delta));
		}

		private static bool Raise<T>(GameObject target, Action<T> raise) where T : Gesture
		{
			if (!Array.Exists(FindObjectsOfType<MobileInput>(), s => s.isActiveAndEnabled)
				&& !Array.Exists(FindObjectsOfType<MouseInput>(), s => s.isActiveAndEnabled))
			{
				return false;
			}
			T[] gestures = Array.FindAll(target.GetComponents<T>(), g => g.isActiveAndEnabled);
			Array.ForEach(gestures, raise);
			return gestures.Length > 0;
		}
	}
}
