// Stands in for Hive.IHiveHostBuilder: what the start configures, plugins are added to it (small working replacement).
namespace Hive
{
	public interface IHiveHostBuilder
	{
		IHiveHostBuilder AddPlugin(IHivePlugin plugin);
	}
}
