/*
 * Fetches packages.json from the web endpoint, building the request through
 * ServicesDataRequest.Get with the URL and credentials, and sums each entry's "rv" into
 * ServicesDataVersion. Parse turns the finished request into a result code plus parsed JSON, and
 * Send then also requires an array.
 */
using System.Collections;
using Hive.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Hive.Cms.Api.Web {
	class ServicesDataVersionRequest : ApiRequest, IServicesDataVersionRequest {
		private string _endpoint;
		private string _applicationId;
		private string _applicationKey;
		private int _servicesDataVersion;

		/// <summary>
		/// Leaves id and key null; the internal overload sets them.
		/// </summary>
		public ServicesDataVersionRequest(string endpoint) {
			_endpoint = endpoint;
		}

		internal ServicesDataVersionRequest(string endpoint, string applicationId, string applicationKey) : this(endpoint) {
			_applicationId = applicationId;
			_applicationKey = applicationKey;
		}

		public int ServicesDataVersion {
			get { return _servicesDataVersion; }
		}

		// The answer of a finished request as the legacy backend rates it; disposes the request.
		internal static ApiResultCode Parse(UnityWebRequest req, out JsonNode json) {
			// Assigned first because an out parameter must be set on every path, and
			// TryParseJsonString is not reached after a network error or a non-200 status.
			json = null;
			var rc = ApiResultCode.Ok;
			if (req.isNetworkError) {
				Debug.LogErrorFormat("Failed to fetch services data. {0}", req.error);
				rc = ApiResultCode.UnknownError;
			} else if (req.responseCode != 200 || !JsonNode.TryParseJsonString(req.downloadHandler.text, out json)) {
				rc = ApiResultCode.FailedToParse;
			}

			req.Dispose();
			return rc;
		}

		public override IEnumerator Send() {
			var req = ServicesDataRequest.Get(_endpoint + "/packages.json", _applicationId, _applicationKey);
			yield return req.SendWebRequest();

			JsonNode json;
			var rc = Parse(req, out json);
			if (rc == ApiResultCode.Ok && json.AsArray == null) {
				rc = ApiResultCode.UnexpectedResponse;
			}

			// The sum is reset only on success, so a failed request keeps the previous version;
			// ResultCode changes once, at the end.
			if (rc == ApiResultCode.Ok) {
				_servicesDataVersion = 0;
				foreach (JsonNode node in json.AsArray) {
					_servicesDataVersion += node.GetInt32("rv");
				}
			}

			ResultCode = rc;
		}
	}
}
