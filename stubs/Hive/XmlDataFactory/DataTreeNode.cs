// Stands in for Hive.XmlDataFactory.DataTreeNode: the player's key/value store, values kept by their dotted key ("Stats.Turns") as invariant text (small working replacement, data tree).
using System.Collections.Generic;
using System.Globalization;

namespace Hive.XmlDataFactory
{
	public class DataTreeNode
	{
		protected readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public int GetInt32(string key, int defaultValue)
		{
			int value;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public long GetInt64(string key, long defaultValue)
		{
			long value;
			return long.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public bool GetBoolean(string key, bool defaultValue)
		{
			bool value;
			return bool.TryParse(Get(key), out value) ? value : defaultValue;
		}

		public string GetString(string key, string defaultValue)
		{
			return Get(key) ?? defaultValue;
		}

		// createPath: keys are whole dotted paths here, so every path exists once set.
		public void SetInt32(string key, int value, bool createPath) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public void SetInt64(string key, long value, bool createPath) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public void SetBoolean(string key, bool value, bool createPath) { Set(key, value.ToString()); }
		public void SetString(string key, string value, bool createPath) { Set(key, value); }

		private string Get(string key)
		{
			string value;
			return _values.TryGetValue(key, out value) ? value : null;
		}

		private void Set(string key, string value)
		{
			if (value == null)
				_values.Remove(key);
			else
				_values[key] = value;
		}
	}
}
