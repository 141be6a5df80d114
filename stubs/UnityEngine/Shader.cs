// Stands in for UnityEngine.Shader (plain stand-in, engine).
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}
}
