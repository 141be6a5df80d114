// Stands in for Hive.LLSdk.ManualCrossPromoSuppressionStrategy: holds cross-promotion back while SuppressManually is set (plain stand-in, ads).
namespace Hive.LLSdk
{
	public class ManualCrossPromoSuppressionStrategy
	{
		public ManualCrossPromoSuppressionStrategy(bool suppress)
		{
			SuppressManually = suppress;
		}

		public bool SuppressManually { get; set; }

		public void Release()
		{
			SuppressManually = false;
		}
	}
}
