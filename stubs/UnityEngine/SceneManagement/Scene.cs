// Stands in for UnityEngine.SceneManagement.Scene: a handle to a loaded scene (plain stand-in, engine).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int _handle;

		public bool isLoaded { get { return SceneManager.ByHandle(_handle)._handle != 0; } }

		public static bool operator ==(Scene a, Scene b)
		{
			return a._handle == b._handle;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a._handle != b._handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene s && s._handle == _handle;
		}

		public override int GetHashCode()
		{
			return _handle;
		}
	}
}
