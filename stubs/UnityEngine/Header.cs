// Stands in for UnityEngine.HeaderAttribute; does nothing, as in a built player (plain stand-in, engine).
using System;

namespace UnityEngine
{
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string text)
		{
		}
	}
}
