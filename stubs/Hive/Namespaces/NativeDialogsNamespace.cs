// Stands in for the namespace Hive.NativeDialogs: the project's files only import it, so it holds nothing but this marker (plain stand-in).
namespace Hive.NativeDialogs
{
	internal static class NativeDialogsNamespace
	{
	}
}
