// Stands in for Hive.HiveHostDataSegmentSingleton<T>: a singleton data segment kept as JSON (Newtonsoft.Json) in <InternalStoragePath>/<type name>.json,
// loaded on first use and saved when the application pauses or quits (small working replacement, storage).
using System.IO;
using Newtonsoft.Json;

namespace Hive
{
	public abstract class HiveHostDataSegmentSingleton<T> where T : HiveHostDataSegmentSingleton<T>, new()
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					T segment = new T();
					segment.ResetToDefault();
					string path = Path.Combine(HiveFoundation.Instance.InternalStoragePath, typeof(T).Name + ".json");
					if (File.Exists(path))
						JsonConvert.PopulateObject(File.ReadAllText(path), segment);
					HiveFoundation.Instance.Saving += () => File.WriteAllText(path, JsonConvert.SerializeObject(segment));
					_instance = segment;
				}
				return _instance;
			}
		}

		public abstract void ResetToDefault();
	}
}
