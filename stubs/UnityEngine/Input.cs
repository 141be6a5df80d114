// Stands in for UnityEngine.Input: keys pressed by the host count as down for one frame (plain stand-in, engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

		internal static void NextFrame()
		{
			_down.Clear();
			_down.UnionWith(Pressed);
			Pressed.Clear();
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}
	}
}
