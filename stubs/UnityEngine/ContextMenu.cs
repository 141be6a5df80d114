// Stands in for UnityEngine.ContextMenu; does nothing, as in a built player (plain stand-in, engine).
using System;

namespace UnityEngine
{
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string text)
		{
		}
	}
}
