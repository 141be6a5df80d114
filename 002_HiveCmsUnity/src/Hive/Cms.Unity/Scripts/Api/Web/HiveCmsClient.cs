/*
 * Client for the web endpoint: it checks that both credentials are non-empty, throwing
 * InvalidOperationException otherwise, and passes the endpoint, id and key to every request it
 * creates.
 */
using System;

namespace Hive.Cms.Api.Web {
	class HiveCmsClient : IHiveCmsClient {
		private string _applicationId;
		private string _applicationKey;
		private string _endpoint;

		internal HiveCmsClient(string applicationId, string applicationKey) {
			_applicationId = applicationId;
			_applicationKey = applicationKey;
			// Read once at construction, so later changes to HiveCmsConfig.Endpoint don't reach
			// this client; the value itself is not checked.
			_endpoint = HiveCmsConfig.Endpoint;

			if (string.IsNullOrEmpty(_applicationId)) {
				throw new InvalidOperationException("ApplicationId is not specified");
			}

			if (string.IsNullOrEmpty(_applicationKey)) {
				throw new InvalidOperationException("ApplicationKey is not specified");
			}
		}

		public string ApplicationId {
			get { return _applicationId; }
		}

		public string ApplicationKey {
			get { return _applicationKey; }
		}

		public IServicesDataRequest CreateServicesDataRequest() {
			return new ServicesDataRequest(_endpoint, _applicationId, _applicationKey);
		}

		public IServicesDataVersionRequest CreateServicesDataVersionRequest() {
			return new ServicesDataVersionRequest(_endpoint, _applicationId, _applicationKey);
		}
	}
}
