namespace Hive.Cms.Api.Web {
	partial class ServicesDataRequest : ApiRequest, IServicesDataRequest {
		public ServicesDataRequest(string url) {
			_endpoint = url;
		}
	}
}
