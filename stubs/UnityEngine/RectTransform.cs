// Stands in for UnityEngine.RectTransform: a UI transform holding its anchors and offsets (plain stand-in, engine).
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
	}
}
