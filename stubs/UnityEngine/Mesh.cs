// Stands in for UnityEngine.Mesh: holds the geometry that is set; no rendering (plain stand-in, engine).
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector3[] normals { get; set; }
		public Vector4[] tangents { get; set; }
		public Vector2[] uv { get; set; }
		public Color[] colors { get; set; }
		public int[] triangles { get; set; }

		public void MarkDynamic()
		{
		}

		public void RecalculateBounds()
		{
		}
	}
}
