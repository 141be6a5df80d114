// Stands in for UnityEngine.Object: names, destruction, instantiation and lookup (plain stand-in, engine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a._destroyed, bn = (object)b == null || b._destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o._destroyed;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && _destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj)
		{
			if (obj)
				Engine.Destroys.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// The root of a child is marked here; Unity only applies DontDestroyOnLoad to root
			// objects.
			Transform t = (target as GameObject ?? ((Component)target).gameObject).transform;
			while (t.parent != null)
				t = t.parent;
			t.gameObject._dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null);
		}

		static Object Clone(Object original, Transform parent)
		{
			// Only a GameObject or a Component can be copied here, while Unity also clones other
			// objects, such as a Material.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							// Every instance field is copied, private and unserialized ones too,
							// and arrays and lists are shared rather than duplicated; Unity copies
							// only serialized data.
							object v = f.GetValue(c);
							f.SetValue(pair.Value, v is Object o && map.TryGetValue(o, out Object m) ? m : v);
						}
			if (parent != null)
				copy.transform.SetParent(parent, false);
			if (copy.activeInHierarchy)
				Engine.Activate(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go._activeSelf = source._activeSelf;
			go.layer = source.layer;
			map[source] = go;
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source._components.Skip(1))
			{
				Component n = go.Create(c.GetType(), false);
				if (c is Behaviour b)
					((Behaviour)n)._enabled = b._enabled;
				map[c] = n;
			}
			foreach (Transform child in st._children.ToArray())
			{
				GameObject cc = Copy(child.gameObject, map);
				cc.transform.SetParent(t, false);
			}
			return go;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToArray();
		}
	}
}
