// Stands in for the Vexe namespace (plain stand-in): the files only import it; a namespace reaches another assembly only
// through a type in it, hence this empty internal class.
namespace Vexe
{
	internal static class VexeNamespace
	{
	}
}
