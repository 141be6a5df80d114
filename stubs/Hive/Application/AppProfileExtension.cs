// Stands in for Hive.Application.AppProfileExtension: the base of a service's settings in the application profile (plain stand-in, settings).
using System;

namespace Hive.Application
{
	[Serializable]
	public abstract class AppProfileExtension
	{
		public virtual bool CanDisable { get { return false; } }
	}
}
