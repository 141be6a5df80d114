// Stands in for Hive.Application.AppProfile: the base of the application profile; the profile made last is the active one (plain stand-in, settings).
namespace Hive.Application
{
	public abstract class AppProfile
	{
		private static AppProfile _instance;

		protected AppProfile()
		{
			_instance = this;
		}

		public static AppProfile Instance { get { return _instance; } }

		public static AppProfile Android { get { return _instance; } }
		public static AppProfile GooglePlay { get { return _instance; } }
		public static AppProfile Ios { get { return _instance; } }
		public static AppProfile Windows { get { return _instance; } }
		public static AppProfile WindowsStandalone { get { return _instance; } }
		public static AppProfile WindowsSteam { get { return _instance; } }

		public string ProductVersion { get; set; }

		public string BundleId { get; set; }
	}
}
