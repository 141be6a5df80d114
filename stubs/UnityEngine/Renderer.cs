// Stands in for UnityEngine.Renderer: holds what is set; draws nothing (plain stand-in, engine).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material material { get; set; } = new Material(null);
		public bool receiveShadows { get; set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public Rendering.LightProbeUsage lightProbeUsage { get; set; }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
	}
}
