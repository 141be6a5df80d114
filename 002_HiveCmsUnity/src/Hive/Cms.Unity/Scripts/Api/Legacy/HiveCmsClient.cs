/*
 * Client for a storage-container backend: it keeps the container URL and hands it to each new
 * services-data or version request. A null or empty URL fails construction with
 * InvalidOperationException.
 */
using System;

namespace Hive.Cms.Api.Legacy {
	class HiveCmsClient : IHiveCmsClient {
		private string _containerUrl;

		public HiveCmsClient(string containerUrl) {
			_containerUrl = containerUrl;

			if (string.IsNullOrEmpty(_containerUrl)) {
				throw new InvalidOperationException("Url to storage container is not specified");
			}
		}

		public IServicesDataRequest CreateServicesDataRequest() {
			return new ServicesDataRequest(_containerUrl);
		}

		public IServicesDataVersionRequest CreateServicesDataVersionRequest() {
			return new ServicesDataVersionRequest(_containerUrl);
		}
	}
}
