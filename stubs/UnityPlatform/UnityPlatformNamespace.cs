// Stands in for the UnityPlatform namespace (plain stand-in): the files only import it; a namespace reaches another assembly
// only through a type in it, hence this empty internal class.
namespace UnityPlatform
{
	internal static class UnityPlatformNamespace
	{
	}
}
