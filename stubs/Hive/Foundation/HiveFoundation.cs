// Stands in for Hive.HiveFoundation: the SDK root, a persistent MonoBehaviour that runs coroutines, owns the storage folder and starts the host (small working replacement, storage).
// The start calls HiveFoundation.StartHost(builder => builder.AddGameCenter(...)): the SDK counts as started, then every added plugin runs.
// Host data segments are saved when the application pauses or quits.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Hive
{
	public class HiveFoundation : MonoBehaviour
	{
		private static HiveFoundation _instance;
		private static bool _started;

		internal event Action Saving;

		public static HiveFoundation Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("HiveFoundation");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<HiveFoundation>();
				}
				return _instance;
			}
		}

		public string InternalStoragePath
		{
			get
			{
				string path = Path.Combine(UnityEngine.Application.persistentDataPath, "Hive");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void StartHost(Action<IHiveHostBuilder> configure)
		{
			if (_started)
				return;
			HiveHostBuilder builder = new HiveHostBuilder();
			if (configure != null)
				configure(builder);
			_started = true;
			builder.RunPlugins();
		}

		public static void AssertStarted()
		{
			if (!_started)
				throw new InvalidOperationException("Hive SDK is not started: call HiveFoundation.StartHost first");
		}

		internal void InvokeNextFrame(Action action)
		{
			StartCoroutine(NextFrame(action));
		}

		private IEnumerator NextFrame(Action action)
		{
			yield return null;
			action();
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused && Saving != null)
				Saving();
		}

		private void OnApplicationQuit()
		{
			if (Saving != null)
				Saving();
		}
	}
}
