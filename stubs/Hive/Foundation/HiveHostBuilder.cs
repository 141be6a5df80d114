// Stands in for the Hive host builder behind IHiveHostBuilder: keeps the plugins added at start and runs them when the SDK starts (small working replacement).
using System.Collections.Generic;

namespace Hive
{
	internal class HiveHostBuilder : IHiveHostBuilder
	{
		private readonly List<IHivePlugin> _plugins = new List<IHivePlugin>();

		public IHiveHostBuilder AddPlugin(IHivePlugin plugin)
		{
			_plugins.Add(plugin);
			return this;
		}

		internal void RunPlugins()
		{
			foreach (IHivePlugin plugin in _plugins)
				plugin.Run();
		}
	}
}
