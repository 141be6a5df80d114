/*
 * Installs a web client with the given credentials; empty ones throw InvalidOperationException
 * before the config changes.
 */
using Hive.Cms.Api.Web;

namespace Hive.Cms {
	public static class HiveCmsClientConfigExtension {
		public static HiveCmsConfig SetApplicationCredentials(this HiveCmsConfig config, string applicationId, string applicationKey) {
			var client = new HiveCmsClient(applicationId, applicationKey);
			config.SetCmsClient(client);
			return config;
		}
	}
}
