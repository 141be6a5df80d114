// Stands in for Hive.InAppPurchases.InAppProductType (plain stand-in, billing).
namespace Hive.InAppPurchases
{
	public enum InAppProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
