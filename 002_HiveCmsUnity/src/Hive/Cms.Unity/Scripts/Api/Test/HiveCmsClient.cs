/*
 * Test client whose requests read a bundled resource or return fixed values, with no network
 * access.
 */
using UnityEngine;

namespace Hive.Cms.Api.Test {
	class HiveCmsClient : IHiveCmsClient {
		public HiveCmsClient() {
		}

		public IServicesDataRequest CreateServicesDataRequest() {
			return new ServicesDataRequest();
		}

		public IServicesDataVersionRequest CreateServicesDataVersionRequest() {
			return new ServicesDataVersionRequest();
		}
	}
}
