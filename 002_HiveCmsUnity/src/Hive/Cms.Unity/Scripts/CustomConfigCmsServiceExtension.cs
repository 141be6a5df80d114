/*
 * Registers a new T on the config; the Action overload runs setup on it first, skipping a null
 * setup, and both return AddService's result.
 */
using System;

namespace Hive.Cms {
	public static class CustomConfigCmsServiceExtension {
		public static HiveCmsConfig AddAppConfigService<T>(this HiveCmsConfig config, string additionalOption)
			where T : CustomConfigCmsService, new() {
			var svc = new T();
			return config.AddService(svc);
		}

		public static HiveCmsConfig AddAppConfigService<T>(this HiveCmsConfig config, Action<T> setup)
			where T : CustomConfigCmsService, new() {
			var svc = new T();
			if (setup != null) {
				setup(svc);
			}

			return config.AddService(svc);
		}
	}
}
