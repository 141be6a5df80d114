// Stands in for UnityEngine.SceneManagement.LoadSceneMode (plain stand-in, engine).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}
}
