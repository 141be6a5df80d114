// Stands in for Hive.InAppPurchases.InAppProduct: a store product and its price label once the store has answered (plain stand-in, billing).
namespace Hive.InAppPurchases
{
	public class InAppProduct
	{
		internal readonly string PriceLabel;

		internal InAppProduct(string identifier, string priceLabel)
		{
			Identifier = identifier;
			PriceLabel = priceLabel;
		}

		public string Identifier { get; private set; }

		public string FormattedPrice { get; set; }

		public InAppProductState State { get; internal set; }
	}
}
