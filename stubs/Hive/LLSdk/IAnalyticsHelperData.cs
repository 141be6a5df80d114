// Stands in for Hive.LLSdk.IAnalyticsHelperData: the ad and session counters the game keeps for analytics (plain stand-in, analytics).
namespace Hive.LLSdk
{
	public interface IAnalyticsHelperData
	{
		int AppLovinShowCount { get; set; }
		int IronSourceShowCount { get; set; }
		int AdMobBannerLoadCount { get; set; }
		int AppSessionsCount { get; set; }
		int MatchesCompletedCount { get; set; }
	}
}
