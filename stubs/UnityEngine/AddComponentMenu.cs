// Stands in for UnityEngine.AddComponentMenu; does nothing, as in a built player (plain stand-in, engine).
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string text)
		{
		}
	}
}
