namespace Hive.Cms.Api.Web {
	partial class ServicesDataVersionRequest : ApiRequest, IServicesDataVersionRequest {
		public ServicesDataVersionRequest(string endpoint) {
			_endpoint = endpoint;
		}
	}
}
