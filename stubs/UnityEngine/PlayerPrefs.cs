// Stands in for UnityEngine.PlayerPrefs: the game keeps its saves in Hive storage, not here, so Save has nothing to write (plain stand-in, engine).
namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static void Save()
		{
		}
	}
}
