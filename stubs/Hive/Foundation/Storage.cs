// Stands in for Hive.Storage: JSON files, each name relative to HiveFoundation.Instance.InternalStoragePath; a save keeps the previous file as "<name>.bak",
// a load falls back to that backup when the main file fails (small working replacement, storage).
using System;
using System.IO;
using Hive.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Hive
{
	public static class Storage
	{
		public static void LoadJson(string filename, JsonObject target, Action<Exception> onFirstError, Action<Exception> onSecondError)
		{
			string path = GetPath(filename);
			if (!TryLoad(path, target, onFirstError))
				TryLoad(path + ".bak", target, onSecondError);
		}

		public static void SaveJson(string filename, JsonObject data)
		{
			string path = GetPath(filename);
			File.WriteAllText(path + ".tmp", data._token.ToString(Formatting.None));
			if (File.Exists(path))
				File.Move(path, path + ".bak", true);
			File.Move(path + ".tmp", path);
		}

		public static void Delete(string filename)
		{
			string path = GetPath(filename);
			File.Delete(path);
			File.Delete(path + ".bak");
		}

		private static bool TryLoad(string path, JsonObject target, Action<Exception> onError)
		{
			if (!File.Exists(path))
				return false;
			try
			{
				target.Clear();
				((JObject)target._token).Merge(JsonNode.ParseJsonString(File.ReadAllText(path))._token);
				return true;
			}
			catch (Exception e)
			{
				onError(e);
				return false;
			}
		}

		private static string GetPath(string filename)
		{
			return Path.Combine(HiveFoundation.Instance.InternalStoragePath, filename);
		}
	}
}
