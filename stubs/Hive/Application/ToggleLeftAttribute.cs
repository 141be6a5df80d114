// Stands in for Hive.Application.ToggleLeftAttribute: an editor label for a bool field (plain stand-in, editor).
using System;

namespace Hive.Application
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ToggleLeftAttribute : Attribute
	{
		public ToggleLeftAttribute(string label)
		{
		}
	}
}
