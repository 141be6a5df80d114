// Stands in for UnityEngine.Material: holds what is set; no rendering (plain stand-in, engine).
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader)
		{
		}

		public Texture2D mainTexture { get; set; }
		public Color color { get; set; } = Color.white;

		public void SetInt(string name, int value)
		{
		}
	}
}
