// Stands in for Hive.Application.AppProfileFilterAttribute: marks a profile field as shown for one platform profile in the editor (plain stand-in, editor).
using System;

namespace Hive.Application
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class AppProfileFilterAttribute : Attribute
	{
		public Type ProfileType { get; set; }
	}
}
