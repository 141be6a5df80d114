// Stands in for the namespace Hive.Resources: the project's files only import it, so it holds nothing but this marker (plain stand-in).
namespace Hive.Resources
{
	internal static class ResourcesNamespace
	{
	}
}
