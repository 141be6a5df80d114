// Stands in for Hive.Json.JsonArray: a JSON array over Newtonsoft.Json (small working replacement, JSON).
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Hive.Json
{
	public class JsonArray : JsonNode, IEnumerable<JsonNode>
	{
		internal JsonArray(JArray array) : base(array)
		{
		}

		public int Count { get { return ((JArray)_token).Count; } }

		public JsonNode this[int index] { get { return Wrap(_token[index]); } }

		public IEnumerator<JsonNode> GetEnumerator()
		{
			foreach (JToken item in (JArray)_token)
				yield return Wrap(item);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
