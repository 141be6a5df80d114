// Stands in for Hive.LLSdk.AdvertisingManager: the ad network's manager; with no ad network there is no cross-promotion to hold back (plain stand-in, ads).
namespace Hive.LLSdk
{
	public class AdvertisingManager
	{
		private static readonly AdvertisingManager _instance = new AdvertisingManager();

		public static AdvertisingManager Instance { get { return _instance; } }

		public void SuppressCrossPromo(ManualCrossPromoSuppressionStrategy strategy)
		{
		}
	}
}
