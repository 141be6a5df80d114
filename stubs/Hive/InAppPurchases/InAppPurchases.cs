// Stands in for Hive.InAppPurchases.InAppPurchases: the store, unpaid (plain stand-in, billing). Answers come on the next frame:
// a product data request succeeds with each product's price label; a purchase and a restore end cancelled; no subscription is active.
// For tests only: InAppPurchases.SucceedNextPurchase() makes the next purchase succeed (a subscription bought so becomes active).
using System;
using Hive.LLSdk;

namespace Hive.InAppPurchases
{
	public static class InAppPurchases
	{
		private static bool _succeedNextPurchase;

		public static event Action<InAppProduct[]> SubscriptionsChanged;

		public static bool CanMakePayment { get { return true; } }

		public static void SucceedNextPurchase()
		{
			_succeedNextPurchase = true;
		}

		public static void RequestProductsData(InAppProduct[] products, EventHandler<InAppEventArgs> handler)
		{
			HiveFoundation.Instance.InvokeNextFrame(() =>
			{
				foreach (InAppProduct product in products)
				{
					product.FormattedPrice = product.PriceLabel;
					product.State = InAppProductState.Available;
				}
				handler(null, new InAppEventArgs(InAppResultCodes.OK, products));
			});
		}

		public static void PurchaseProduct(InAppProduct product, string payload, EventHandler<InAppEventArgs> handler)
		{
			bool paid = _succeedNextPurchase;
			_succeedNextPurchase = false;
			HiveFoundation.Instance.InvokeNextFrame(() =>
			{
				if (!paid)
				{
					handler(null, new InAppEventArgs(InAppResultCodes.Canceled));
					return;
				}
				LLInAppProduct subscription = product as LLInAppProduct;
				if (subscription != null && subscription.IsSubscription)
				{
					subscription.SubscriptionActive = true;
					if (SubscriptionsChanged != null)
						SubscriptionsChanged(new[] { product });
				}
				handler(null, new InAppEventArgs(InAppResultCodes.OK, new[] { product }));
			});
		}

		public static void RestorePurchases(EventHandler<InAppEventArgs> handler)
		{
			HiveFoundation.Instance.InvokeNextFrame(() => handler(null, new InAppEventArgs(InAppResultCodes.Canceled)));
		}
	}
}
