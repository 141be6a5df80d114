// Stands in for UnityEngine.BoxCollider2D: holds its box, no physics (plain stand-in, engine).
namespace UnityEngine
{
	public class BoxCollider2D : Behaviour
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public Vector2 offset { get; set; }
	}
}
