// Stands in for the game's ad helper AdHelper: no ad is ever ready; each call prints "[Ads] <call> <placement>" on standard output,
// a video or interstitial answers "not watched" on the next frame (plain stand-in, ads).
// For tests only: AdHelper.ReadyNextVideo() makes a rewarded video ready, and the next one shown answers "watched".
using System;
using Hive;

public static class AdHelper
{
	private static bool _videoReady;

	public static bool HasRewardedVideo { get { return _videoReady; } }

	public static bool HasInterstitial { get { return false; } }

	public static void ReadyNextVideo()
	{
		_videoReady = true;
	}

	public static void ShowRewaredVideo(string placement, Action<bool> finished)
	{
		Print("ShowRewaredVideo " + placement);
		bool watched = _videoReady;
		_videoReady = false;
		HiveFoundation.Instance.InvokeNextFrame(() => finished(watched));
	}

	public static void ShowInterstitial(string placement, int delay = 0, Action<bool> done = null)
	{
		Print("ShowInterstitial " + placement);
		if (done != null)
			HiveFoundation.Instance.InvokeNextFrame(() => done(false));
	}

	public static void ShowStagedInterstitial(float delay = 0f) { Print("ShowStagedInterstitial"); }

	public static void RefreshStagedInterstitialDelay() { Print("RefreshStagedInterstitialDelay"); }

	public static void ShowCrossPromoInterstitial() { Print("ShowCrossPromoInterstitial"); }

	public static void ShowBanner() { Print("ShowBanner"); }

	public static void HideBanner() { Print("HideBanner"); }

	public static void DisableAds() { Print("DisableAds"); }

	private static void Print(string call)
	{
		Console.WriteLine("[Ads] " + call);
	}
}
