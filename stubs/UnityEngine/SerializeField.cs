// Stands in for UnityEngine.SerializeField; does nothing, as in a built player (plain stand-in, engine).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
