// Stands in for Hive.Application.FacebookExtension: the profile settings of Facebook; no setting is read (plain stand-in, settings).
using System;

namespace Hive.Application
{
	[Serializable]
	public class FacebookExtension : AppProfileExtension
	{
	}
}
