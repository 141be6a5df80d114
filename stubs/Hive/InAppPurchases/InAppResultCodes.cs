// Stands in for Hive.InAppPurchases.InAppResultCodes: OK (also named Success), a failed request, a cancelled purchase (plain stand-in, billing).
namespace Hive.InAppPurchases
{
	public enum InAppResultCodes
	{
		OK,
		Success = OK,
		RequestError,
		Canceled
	}
}
