/*
 * Factory for the two CMS requests: full services data, or only its version.
 */
namespace Hive.Cms.Api {
	public interface IHiveCmsClient {
		IServicesDataRequest CreateServicesDataRequest();
		IServicesDataVersionRequest CreateServicesDataVersionRequest();
	}
}
