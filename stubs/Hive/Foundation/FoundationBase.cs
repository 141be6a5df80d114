// Stands in for Hive.FoundationBase: finds or creates the persistent object of an SDK extension (small working replacement).
using UnityEngine;

namespace Hive
{
	public static class FoundationBase
	{
		public static T GetExtensionComponentInstance<T>(string uniqueName) where T : Component
		{
			GameObject go = GameObject.Find(uniqueName);
			T component = go != null ? go.GetComponent<T>() : null;
			if (component != null)
				return component;
			go = new GameObject(uniqueName);
			Object.DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}
	}
}
