// Stands in for UnityEngine.SpriteRenderer: holds its sprite and color; draws nothing (plain stand-in, engine).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
