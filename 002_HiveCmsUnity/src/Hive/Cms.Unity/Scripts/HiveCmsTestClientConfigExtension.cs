/*
 * Installs the test client, which takes no settings.
 */
using Hive.Cms.Api.Test;

namespace Hive.Cms {
	public static class HiveCmsTestClientConfigExtension {
		public static HiveCmsConfig UseTestBackend(this HiveCmsConfig config) {
			var client = new HiveCmsClient();
			config.SetCmsClient(client);
			return config;
		}
	}
}
