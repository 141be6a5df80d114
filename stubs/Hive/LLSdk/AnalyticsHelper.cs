// Stands in for Hive.LLSdk.AnalyticsHelper: purchase analytics; a purchase is printed as "[Analytics] purchase <product id>" (plain stand-in, analytics).
using System;
using Hive.InAppPurchases;

namespace Hive.LLSdk
{
	public static class AnalyticsHelper
	{
		public static string CreatePayload()
		{
			return Guid.NewGuid().ToString("N");
		}

		public static void OnPurchase(LLInAppProduct product, InAppEventArgs args)
		{
			Console.WriteLine("[Analytics] purchase " + product.Identifier);
		}
	}
}
