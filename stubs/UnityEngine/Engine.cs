// Stands in for the Unity player loop that the host drives, frame by frame (plain stand-in, engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Object> Destroys = new List<Object>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested { get; internal set; }

		/// <summary>
		/// Each frame sends Start, Update and LateUpdate, with a coroutine pass after each of the
		/// last two, then carries out the pending destroys. Unlike Unity's player loop, it has no
		/// FixedUpdate, physics step or rendering.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			Input.NextFrame();
			SceneManagement.SceneManager.LoadPending();
			foreach (MonoBehaviour b in Behaviours())
				if (!b._started && b.isActiveAndEnabled)
				{
					b._started = true;
					if (Send(b, "Start") is IEnumerator routine)
						b.StartCoroutine(routine);
				}
			foreach (MonoBehaviour b in Behaviours())
				if (b._started && b.isActiveAndEnabled)
					Send(b, "Update");
			RunCoroutines(false);
			foreach (MonoBehaviour b in Behaviours())
				if (b._started && b.isActiveAndEnabled)
					Send(b, "LateUpdate");
			RunCoroutines(true);
			Object[] destroys = Destroys.ToArray();
			Destroys.Clear();
			foreach (Object obj in destroys)
				DestroyNow(obj);
		}

		public static void PressKey(KeyCode key)
		{
			Input.Pressed.Add(key);
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b._awoken && b.gameObject.activeInHierarchy)
					Send(b, "OnApplicationPause", paused);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b._awoken && b.gameObject.activeInHierarchy)
					Send(b, "OnApplicationQuit");
		}

		static MonoBehaviour[] Behaviours()
		{
			return Objects.ToArray().SelectMany(g => g._components.OfType<MonoBehaviour>()).ToArray();
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (!_methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				_methods[key] = m;
			}
			return m;
		}

		// Calls the Unity message `name` on the component if it has one; returns what the method returned.
		internal static object Send(Component c, string name, object arg = null)
		{
			MethodInfo m = c is MonoBehaviour && !c._destroyed ? Find(c.GetType(), name) : null;
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool SendToObject(GameObject go, string name)
		{
			bool any = false;
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour && Find(c.GetType(), name) != null)
				{
					any = true;
					Send(c, name);
				}
			return any;
		}

		internal static void Awaken(Component c)
		{
			if (c._awoken || c._destroyed)
				return;
			c._awoken = true;
			Send(c, "Awake");
			if (c is Behaviour b && b._enabled && c.gameObject.activeInHierarchy)
				Send(c, "OnEnable");
		}

		// The object has just become active in the hierarchy: wake and enable it and its active children.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				if (!c._awoken)
					Awaken(c);
				else if (c is Behaviour b && b._enabled)
					Send(c, "OnEnable");
			}
			foreach (Transform child in go.transform._children.ToArray())
				if (child.gameObject._activeSelf)
					Activate(child.gameObject);
		}

		// The object is about to become inactive: disable it and its active children, stop their coroutines.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (c is Behaviour b && b._enabled && c._awoken)
					Send(c, "OnDisable");
				foreach (Coroutine co in Coroutines.Where(x => x.Owner == c))
					co.Done = true;
			}
			foreach (Transform child in go.transform._children.ToArray())
				if (child.gameObject._activeSelf)
					Deactivate(child.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				Kill(go);
				go.transform.SetParentRaw(null);
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b._enabled && c._awoken && c.gameObject.activeInHierarchy)
					Send(c, "OnDisable");
				if (c._awoken)
					Send(c, "OnDestroy");
				c.gameObject._components.Remove(c);
				c._destroyed = true;
			}
			else
				obj._destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (c._awoken)
					Send(c, "OnDestroy");
				c._destroyed = true;
			}
			foreach (Transform child in go.transform._children.ToArray())
				Kill(child.gameObject);
			go._destroyed = true;
			Objects.Remove(go);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in Coroutines.ToArray())
			{
				if (co.Done || !co.Owner || !co.Owner.gameObject.activeInHierarchy)
				{
					co.Done = true;
					Coroutines.Remove(co);
					continue;
				}
				if (co.EndOfFrame != endOfFrame || (co.EndOfFrame ? co.Late && co.Frame == Time.frameCount : co.Frame >= Time.frameCount))
					continue;
				if (co.WakeAt > Time.time || co.Wait is Coroutine c && !c.Done || co.Wait is AsyncOperation op && !op.isDone)
					continue;
				Step(co, endOfFrame);
				if (co.Done)
					Coroutines.Remove(co);
			}
		}

		// Runs the coroutine until its next yield, and records what it waits for.
		internal static void Step(Coroutine co, bool inEndOfFrame)
		{
			co.Wait = null;
			co.WakeAt = 0;
			co.EndOfFrame = false;
			co.Late = inEndOfFrame;
			co.Frame = Time.frameCount;
			while (!co.Done)
			{
				IEnumerator top = co.Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Done = true;
					return;
				}
				if (!more)
				{
					co.Stack.Pop();
					co.Done = co.Stack.Count == 0;
					if (co.Done)
						foreach (Coroutine waiting in Coroutines.Where(x => x.Wait == co && !x.Done && x.Owner && x.Owner.gameObject.activeInHierarchy).ToArray())
							Step(waiting, inEndOfFrame);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.Stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds w)
					co.WakeAt = Time.time + w.Seconds;
				else if (y is WaitForEndOfFrame)
					co.EndOfFrame = true;
				else if (y is Coroutine c && !c.Done || y is AsyncOperation op && !op.isDone)
					co.Wait = y;
				else if (y is Coroutine || y is AsyncOperation)
					continue;
				return;
			}
		}
	}
}
