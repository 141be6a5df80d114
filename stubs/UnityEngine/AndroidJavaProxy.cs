// Stands in for UnityEngine.AndroidJavaProxy: a Java interface implemented in C#; the Java side never calls it (plain stand-in, device).
namespace UnityEngine
{
	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface)
		{
		}
	}
}
