// Stands in for UnityEngine.GameObject: components, activation, lookup and messages (plain stand-in, engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _template, _dontDestroy;
		internal int _scene;

		/// <summary>
		/// Any int is stored as the layer here, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return (Transform)_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public SceneManagement.Scene scene { get { return SceneManagement.SceneManager.ByHandle(_scene); } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return !_template && !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t._gameObject = this;
			_components.Add(t);
			_scene = SceneManagement.SceneManager.ActiveHandle;
			Engine.Objects.Add(this);
		}

		// A prefab: not in the scene, never awake; Instantiate makes live copies of it.
		internal static GameObject Template(string name)
		{
			GameObject go = new GameObject(name);
			go.MakeTemplate();
			return go;
		}

		internal void MakeTemplate()
		{
			Engine.Objects.Remove(this);
			_template = true;
			foreach (Transform child in transform._children)
				child.gameObject.MakeTemplate();
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
				return;
			if (!value && activeInHierarchy)
				Engine.Deactivate(this);
			_activeSelf = value;
			if (value && activeInHierarchy)
				Engine.Activate(this);
		}

		// Adds the component (and those it requires) without waking it.
		internal Component Create(Type type, bool required)
		{
			if (required)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (!_components.Any(r.m_Type0.IsInstanceOfType))
						AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type componentType)
		{
			Component c = Create(componentType, true);
			if (activeInHierarchy)
				Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return _components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return _components.OfType<T>().ToArray();
		}


		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		// Depth first, active objects only, as Unity's default.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list)
		{
			if (!go.activeInHierarchy)
				return;
			list.AddRange(go._components.OfType<T>());
			foreach (Transform child in go.transform._children)
				Collect(child.gameObject, list);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects.ToArray())
				if (go.transform.parent == null && go.activeInHierarchy)
				{
					if (go.name == name)
						return go;
					Transform t = name.StartsWith(go.name + "/") ? go.transform.Find(name.Substring(go.name.Length + 1)) : null;
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
			return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			bool any = false;
			foreach (Transform t in GetComponentsInChildren<Transform>())
				any |= Engine.SendToObject(t.gameObject, methodName);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
