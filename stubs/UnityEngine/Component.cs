// Stands in for UnityEngine.Component (plain stand-in, engine).
namespace UnityEngine
{
	/// <summary>
	/// Forwards name, transform and component lookups to the owning GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}




		public T[] GetComponentsInChildren<T>()
		{
			return _gameObject.GetComponentsInChildren<T>();
		}
	}
}
