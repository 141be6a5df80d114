// Stands in for Hive.InAppPurchases.InAppProductState: a product is Requestable until the store has answered its data, then Available (also named Normal) (plain stand-in, billing).
namespace Hive.InAppPurchases
{
	public enum InAppProductState
	{
		Requestable,
		Available,
		Normal = Available
	}
}
