// Stands in for UnityEngine.Time: advanced by Engine.Frame (plain stand-in, engine).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		internal static float time { get; set; }
		internal static int frameCount { get; set; }
	}
}
