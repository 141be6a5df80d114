/*
 * Services data request: register known versions, send, then read the data and total version.
 */
using Hive.Json;

namespace Hive.Cms.Api {
	public interface IServicesDataRequest : IApiRequest {
		int ServicesDataVersion { get; }
		void AddServiceVersion(string serviceId, int version);
		JsonObject GetServicesData();
	}
}
