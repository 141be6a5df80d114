/*
 * Reads the services data from a TextAsset resource named hive-cms-remote instead of the network,
 * expecting a top-level "v" version and a "data" object. Send does all its work during the call
 * and returns null rather than an enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using Hive.Json;
using UnityEngine;

namespace Hive.Cms.Api.Test {
	internal class ServicesDataRequest : ApiRequest, IServicesDataRequest {
		private readonly Dictionary<string, int> _svcVer = new Dictionary<string, int>();
		private JsonObject _servicesData;
		private int _servicesDataVersion;

		public ServicesDataRequest() {
		}

		public int ServicesDataVersion {
			get { return _servicesDataVersion; }
		}

		public void AddServiceVersion(string serviceId, int version) {
			_svcVer.Add(serviceId, version);
		}

		public override IEnumerator Send() {
			// A missing resource gives FailedToLoad and invalid JSON gives FailedToParse; both
			// leave data and version as they were.
			var asset = UnityEngine.Resources.Load<TextAsset>("hive-cms-remote");
			if (asset == null) {
				Debug.LogError("Failed to load resource hive-cms-remote.json");
				ResultCode = ApiResultCode.FailedToLoad;

				return null;
			}

			JsonNode json;
			if (!JsonNode.TryParseJsonString(asset.text, out json)) {
				Debug.LogError("Failed to parse hive-cms-remote.json");
				ResultCode = ApiResultCode.FailedToParse;
				return null;
			}

			_servicesDataVersion = json.GetInt32("v");
			_servicesData = json.GetObject("data");
			ResultCode = ApiResultCode.Ok;
			return null;
		}

		public JsonObject GetServicesData() {
			return _servicesData;
		}
	}
}
