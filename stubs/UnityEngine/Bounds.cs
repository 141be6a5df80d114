// Stands in for UnityEngine.Bounds (plain stand-in, engine).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 size { get; set; }

		public Bounds(Vector3 center, Vector3 size)
		{
			this.size = size;
		}
	}
}
