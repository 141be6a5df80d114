// Stands in for 2D Toolkit's tk2dRuntime.TileMap namespace (plain stand-in): the files only import it; a namespace reaches
// another assembly only through a type in it, hence this empty internal class.
namespace tk2dRuntime.TileMap
{
	internal static class TileMapNamespace
	{
	}
}
