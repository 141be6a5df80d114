// Stands in for the namespace Hive.Versioning: the project's files only import it, so it holds nothing but this marker (plain stand-in).
namespace Hive.Versioning
{
	internal static class VersioningNamespace
	{
	}
}
