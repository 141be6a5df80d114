/*
 * Request that fetches only the current services data version.
 */
namespace Hive.Cms.Api {
	public interface IServicesDataVersionRequest : IApiRequest {
		int ServicesDataVersion { get; }
	}
}
