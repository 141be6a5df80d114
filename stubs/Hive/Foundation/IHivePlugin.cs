// Stands in for Hive.IHivePlugin: an SDK part run when the host starts (small working replacement).
namespace Hive
{
	public interface IHivePlugin
	{
		void Run();
	}
}
