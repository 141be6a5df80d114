// Stands in for Hive.Application.LLSdkExtension: the profile settings of ads and cross-promotion; no setting is read (plain stand-in, settings).
using System;

namespace Hive.Application
{
	[Serializable]
	public class LLSdkExtension : AppProfileExtension
	{
	}
}
