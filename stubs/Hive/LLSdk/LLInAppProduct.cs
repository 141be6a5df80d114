// Stands in for Hive.LLSdk.LLInAppProduct: a store product by price tier; its price label is the tier's US price (tier 2 -> "$1.99") (plain stand-in, billing).
using System.Globalization;
using Hive.InAppPurchases;

namespace Hive.LLSdk
{
	public class LLInAppProduct : InAppProduct
	{
		internal readonly bool IsSubscription;

		public LLInAppProduct(string title, int tier, string productId, InAppProductType type)
			: base(productId, "$" + (tier - 0.01).ToString("0.00", CultureInfo.InvariantCulture))
		{
			IsSubscription = type == InAppProductType.Subscription;
		}

		public bool SubscriptionActive { get; internal set; }
	}
}
