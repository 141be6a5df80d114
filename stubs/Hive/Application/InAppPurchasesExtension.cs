// Stands in for Hive.Application.InAppPurchasesExtension: the profile settings of the store; no setting is read (plain stand-in, settings).
using System;

namespace Hive.Application
{
	[Serializable]
	public class InAppPurchasesExtension : AppProfileExtension
	{
	}
}
