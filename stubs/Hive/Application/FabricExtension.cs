// Stands in for Hive.Application.FabricExtension: the profile settings of crash reporting; no setting is read (plain stand-in, settings).
using System;

namespace Hive.Application
{
	[Serializable]
	public class FabricExtension : AppProfileExtension
	{
	}
}
