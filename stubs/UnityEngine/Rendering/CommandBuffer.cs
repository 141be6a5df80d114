// Stands in for UnityEngine.Rendering.CommandBuffer: a named list of camera commands (plain stand-in, engine).
namespace UnityEngine.Rendering
{
	public class CommandBuffer
	{
		public string name { get; set; }
	}
}
