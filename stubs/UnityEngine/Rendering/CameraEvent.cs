// Stands in for UnityEngine.Rendering.CameraEvent (plain stand-in, engine).
namespace UnityEngine.Rendering
{
	public enum CameraEvent
	{
		AfterEverything = 19
	}
}
