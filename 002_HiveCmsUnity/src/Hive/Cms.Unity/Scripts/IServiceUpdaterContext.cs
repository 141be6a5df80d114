/*
 * Context passed to a service's update step; it declares no members.
 */
namespace Hive.Cms {
	public interface IServiceUpdaterContext {
	}
}
