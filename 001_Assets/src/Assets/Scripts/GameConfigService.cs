using System;
using Hive.Cms;
using Hive.Json;

// The game's remote settings, filled from the CMS app config data (kept data at start, then the fetched update).
public class GameConfigService : CustomConfigCmsService
{
	// Every n-th result screen shows the cross-promo interstitial instead of the usual one; a divisor, never 0.
	public static int TapdaqPeriodOnResult { get; private set; } = 3;

	public static bool CrossPromoEnabled { get; private set; }

	protected override void FillProperties(JsonObject data)
	{
		TapdaqPeriodOnResult = Math.Max(1, data.OptInt32("TapdaqPeriodOnResult", TapdaqPeriodOnResult));
		CrossPromoEnabled = data.OptBoolean("CrossPromoEnabled", CrossPromoEnabled);
	}
}
