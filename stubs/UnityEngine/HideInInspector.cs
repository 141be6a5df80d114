// Stands in for UnityEngine.HideInInspector; does nothing, as in a built player (plain stand-in, engine).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
