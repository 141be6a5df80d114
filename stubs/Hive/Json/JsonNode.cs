// Stands in for Hive.Json.JsonNode: any JSON value, parsed by Newtonsoft.Json (small working replacement, JSON).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Hive.Json
{
	public class JsonNode
	{
		internal readonly JToken _token;

		internal JsonNode(JToken token)
		{
			_token = token;
		}

		public static JsonNode ParseJsonString(string text)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
			{
				return Wrap(JToken.ReadFrom(reader));
			}
		}

		public static bool TryParseJsonString(string text, out JsonNode node)
		{
			try
			{
				node = ParseJsonString(text);
				return true;
			}
			catch (Exception)
			{
				node = null;
				return false;
			}
		}

		internal static JsonNode Wrap(JToken token)
		{
			if (token is JObject)
				return new JsonObject((JObject)token);
			if (token is JArray)
				return new JsonArray((JArray)token);
			return token == null ? null : new JsonNode(token);
		}

		public JsonArray AsArray { get { return this as JsonArray; } }

		public JsonObject AsObject { get { return this as JsonObject; } }

		public string GetString(string key) { return (string)Require(key); }

		public int GetInt32(string key) { return (int)Require(key); }

		public JsonObject GetObject(string key) { return Wrap(Require(key)).AsObject; }

		public int OptInt32(string key, int defaultValue = 0) { return Opt(key, defaultValue); }

		public long OptInt64(string key, long defaultValue = 0) { return Opt(key, defaultValue); }

		public bool OptBoolean(string key, bool defaultValue) { return Opt(key, defaultValue); }

		public string OptString(string key, string defaultValue) { return Opt(key, defaultValue); }

		public JsonArray OptArray(string key) { return Wrap(Member(key)) as JsonArray; }

		public JsonObject OptObject(string key) { return Wrap(Member(key)) as JsonObject; }

		private JToken Member(string key)
		{
			JObject obj = _token as JObject;
			return obj != null ? obj[key] : null;
		}

		private JToken Require(string key)
		{
			JToken value = Member(key);
			if (value == null)
				throw new KeyNotFoundException("JSON key '" + key + "' not found");
			return value;
		}

		private T Opt<T>(string key, T defaultValue)
		{
			JToken value = Member(key);
			return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
		}
	}
}
