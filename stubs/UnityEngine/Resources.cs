// Stands in for UnityEngine.Resources: data files from Engine.ResourcesPath, blank placeholders for art and prefabs (plain stand-in, engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Action<GameObject>> _prefabs = new Dictionary<string, Action<GameObject>>();

		// The host says what a prefab holds: `build` fills the blank prefab object each time it is loaded
		// (children are parented to it before their components are added, so that nothing in a prefab wakes).
		public static void Register(string path, Action<GameObject> build)
		{
			_prefabs[path] = build;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(TextAsset)) ?? Load(path, typeof(GameObject));
		}

		static Object Load(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset))
			{
				string file = Directory.Exists(Engine.ResourcesPath) ? Directory.EnumerateFiles(Engine.ResourcesPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
					.FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(Engine.ResourcesPath, f), null).Replace('\\', '/') == path) : null;
				return file == null ? null : new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = GameObject.Template(name);
				if (_prefabs.TryGetValue(path, out Action<GameObject> build))
				{
					build(go);
					go.MakeTemplate();
				}
				return type == typeof(GameObject) ? go : go._components.FirstOrDefault(type.IsInstanceOfType) ?? go.AddComponent(type);
			}
			Object o = type == typeof(Texture2D) ? new Texture2D(1, 1, TextureFormat.RGB24, false) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Engine.Objects.SelectMany(g => g._components.OfType<T>()).ToArray();
		}
	}
}
