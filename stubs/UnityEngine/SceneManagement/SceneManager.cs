// Stands in for UnityEngine.SceneManagement.SceneManager: scenes are built by builders that the host registers (plain stand-in, engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		static readonly List<Scene> _scenes = new List<Scene> { new Scene { _handle = 1 } };
		static readonly List<Action> _pending = new List<Action>();
		static int _next = 1;

		internal static int ActiveHandle { get; private set; } = 1;

		public static void Register(string sceneName, Action build)
		{
			_builders[sceneName] = build;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.Objects.ToArray())
					if (go.transform.parent == null && !go._dontDestroy)
						Engine.DestroyNow(go);
				_scenes.Clear();
			}
			Scene scene = new Scene { _handle = ++_next };
			_scenes.Add(scene);
			int active = ActiveHandle;
			ActiveHandle = scene._handle;
			// The scene is built at once here, while Unity's LoadScene completes in the next
			// frame; a name that is not registered throws KeyNotFoundException.
			_builders[sceneName]();
			if (mode == LoadSceneMode.Additive)
				ActiveHandle = active;
		}

		// As in Unity, the scene loads at the start of the next frame.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation op = new AsyncOperation();
			_pending.Add(() =>
			{
				LoadScene(sceneName, mode);
				op.isDone = true;
			});
			return op;
		}

		internal static void LoadPending()
		{
			Action[] pending = _pending.ToArray();
			_pending.Clear();
			foreach (Action load in pending)
				load();
		}

		internal static Scene ByHandle(int handle)
		{
			return _scenes.FirstOrDefault(s => s._handle == handle);
		}

		public static Scene GetSceneAt(int index)
		{
			return _scenes[index];
		}

		public static void MergeScenes(Scene sourceScene, Scene destinationScene)
		{
			foreach (GameObject go in Engine.Objects)
				if (go._scene == sourceScene._handle)
					go._scene = destinationScene._handle;
			_scenes.RemoveAll(s => s._handle == sourceScene._handle);
			if (ActiveHandle == sourceScene._handle)
				ActiveHandle = destinationScene._handle;
		}
	}
}
