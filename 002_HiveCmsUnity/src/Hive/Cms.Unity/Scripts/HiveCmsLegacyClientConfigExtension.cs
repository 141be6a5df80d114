/*
 * Installs a storage-container client; a null or empty URL throws before the config changes.
 */
using Hive.Cms.Api.Legacy;

namespace Hive.Cms {
	public static class HiveCmsLegacyClientConfigExtension {
		public static HiveCmsConfig UseLegacyAzureStorageBackend(this HiveCmsConfig config, string containerUrl) {
			var client = new HiveCmsClient(containerUrl);
			config.SetCmsClient(client);
			return config;
		}
	}
}
