/*
 * setup fills a new config, which is wrapped in a plugin and added to the builder.
 */
using System;

namespace Hive.Cms {
	public static class HiveCmsPluginExtension {
		public static IHiveHostBuilder AddHiveCms(this IHiveHostBuilder builder, Action<HiveCmsConfig> setup) {
			var config = new HiveCmsConfig();
			setup(config);
			return builder.AddPlugin(new HiveCmsPlugin(config));
		}
	}
}
