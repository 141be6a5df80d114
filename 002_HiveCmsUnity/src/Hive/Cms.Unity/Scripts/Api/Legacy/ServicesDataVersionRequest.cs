/*
 * Fetches only the packages.json index and sums each entry's "rv" into ServicesDataVersion,
 * downloading no service data. A network error gives UnknownError, a non-200 status or invalid
 * JSON gives FailedToParse, and a body that isn't an array gives UnexpectedResponse.
 */
using System.Collections;
using Hive.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Hive.Cms.Api.Legacy {
	internal class ServicesDataVersionRequest : ApiRequest, IServicesDataVersionRequest {
		private string _containerUrl;
		private int _servicesDataVersion;

		public ServicesDataVersionRequest(string containerUrl) {
			_containerUrl = containerUrl;
		}

		public int ServicesDataVersion {
			get { return _servicesDataVersion; }
		}

		public override IEnumerator Send() {
			var req = UnityWebRequest.Get(_containerUrl + "/packages.json");

			yield return req.SendWebRequest();

			if (req.isNetworkError) {
				Debug.LogErrorFormat("Failed to fetch services data. {0}", req.error);
				ResultCode = ApiResultCode.UnknownError;
				req.Dispose();
				yield break;
			}

			JsonNode json;
			if (req.responseCode != 200 || !JsonNode.TryParseJsonString(req.downloadHandler.text, out json)) {
				ResultCode = ApiResultCode.FailedToParse;
				req.Dispose();
				yield break;
			}

			req.Dispose();

			var arr = json.AsArray;
			if (arr == null) {
				ResultCode = ApiResultCode.UnexpectedResponse;
				yield break;
			}

			// Reset only once the index is known to be an array, so a failed request keeps the
			// previous sum.
			_servicesDataVersion = 0;

			foreach (JsonNode node in arr) {
				_servicesDataVersion += node.GetInt32("rv");
			}

			ResultCode = ApiResultCode.Ok;
		}
	}
}
