// Stands in for Hive.Json.JsonObject: a JSON object over Newtonsoft.Json, with dotted-path accessors ("a.b.c") into nested objects (small working replacement, JSON).
using Newtonsoft.Json.Linq;

namespace Hive.Json
{
	public class JsonObject : JsonNode
	{
		public JsonObject() : this(new JObject())
		{
		}

		internal JsonObject(JObject obj) : base(obj)
		{
		}

		private JObject Obj { get { return (JObject)_token; } }

		public void Set(string key, int value) { Obj[key] = value; }

		public void Add(string key, JsonObject value) { Obj.Add(key, value._token); }

		public void Clear() { Obj.RemoveAll(); }

		public int OptInt32FromPath(string path, int defaultValue = 0) { return OptFromPath(path, defaultValue); }
		public long OptInt64FromPath(string path, long defaultValue) { return OptFromPath(path, defaultValue); }
		public uint OptUInt32FromPath(string path, uint defaultValue) { return OptFromPath(path, defaultValue); }
		public ulong OptUInt64FromPath(string path, ulong defaultValue) { return OptFromPath(path, defaultValue); }
		public bool OptBooleanFromPath(string path, bool defaultValue) { return OptFromPath(path, defaultValue); }
		public float OptSingleFromPath(string path, float defaultValue) { return OptFromPath(path, defaultValue); }
		public double OptDoubleFromPath(string path, double defaultValue) { return OptFromPath(path, defaultValue); }
		public string OptStringFromPath(string path, string defaultValue) { return OptFromPath(path, defaultValue); }

		public void SetInt32ToPath(string path, int value) { SetToPath(path, value); }
		public void SetInt64ToPath(string path, long value) { SetToPath(path, value); }
		public void SetUInt32ToPath(string path, uint value) { SetToPath(path, value); }
		public void SetUInt64ToPath(string path, ulong value) { SetToPath(path, value); }
		public void SetBooleanToPath(string path, bool value) { SetToPath(path, value); }
		public void SetSingleToPath(string path, float value) { SetToPath(path, value); }
		public void SetDoubleToPath(string path, double value) { SetToPath(path, value); }
		public void SetStringToPath(string path, string value) { SetToPath(path, value); }

		private T OptFromPath<T>(string path, T defaultValue)
		{
			JToken value = Obj.SelectToken(path);
			return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
		}

		private void SetToPath(string path, JToken value)
		{
			string[] keys = path.Split('.');
			JObject obj = Obj;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				JObject child = obj[keys[i]] as JObject;
				if (child == null)
				{
					child = new JObject();
					obj[keys[i]] = child;
				}
				obj = child;
			}
			obj[keys[keys.Length - 1]] = value;
		}
	}
}
