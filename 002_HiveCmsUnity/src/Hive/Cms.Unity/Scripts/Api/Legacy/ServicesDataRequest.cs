/*
 * Fetches the packages.json index from the container, then downloads the data file of each
 * registered service whose remote revision is newer than the one the caller holds. Send sums every
 * entry's "rv" into ServicesDataVersion and collects each downloaded object under its service id.
 * DownloadServiceData writes into the shared _servicesData and reports failure only through
 * ResultCode, which Send checks after each download. Register services with AddServiceVersion
 * before running Send.
 */
using System.Collections;
using System.Collections.Generic;
using Hive.Json;
using UnityEngine;
using UnityEngine.Networking;


namespace Hive.Cms.Api.Legacy {
	class ServicesDataRequest : ApiRequest, IServicesDataRequest {
		/// <summary>
		/// Service id to the revision the caller already holds; only ids listed here can trigger a
		/// download.
		/// </summary>
		private readonly Dictionary<string, int> _svcVer = new Dictionary<string, int>();
		private string _containerUrl;
		private JsonObject _servicesData;
		private int _servicesDataVersion;

		public ServicesDataRequest(string url) {
			_containerUrl = url;
		}

		/// <summary>
		/// Dictionary.Add, so registering the same id twice throws ArgumentException.
		/// </summary>
		public void AddServiceVersion(string serviceId, int version) {
			_svcVer.Add(serviceId, version);
		}

		public JsonObject GetServicesData() {
			return _servicesData;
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
			// Any status other than 200 counts as a parse failure, as does a body that isn't valid
			// JSON.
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

			_servicesData = new JsonObject();
			_servicesDataVersion = 0;

			foreach (JsonNode node in arr) {
				var serviceId = node.GetString("svc");
				var version = node.GetInt32("rv");
				var filename = node.GetString("name");

				// The sum covers every entry, downloaded or not: revisions 3 and 5 give a version
				// of 8.
				_servicesDataVersion += version;

				int v;

				// Held 2 with remote 3 downloads; held 3, or a service never registered, is
				// skipped.
				if (_svcVer.TryGetValue(serviceId, out v) && v < version) {
					// When run by Unity's coroutine scheduler, yielding the nested enumerator
					// waits for the download to finish before the result check.
					yield return DownloadServiceData(serviceId, version, filename);
					if (ResultCode != ApiResultCode.Ok) {
						yield break;
					}
				}
			}

			ResultCode = ApiResultCode.Ok;
		}

		private IEnumerator DownloadServiceData(string serviceId, int version, string filename) {
			var req = UnityWebRequest.Get(_containerUrl + "/" + filename);

			yield return req.SendWebRequest();

			if (req.isNetworkError) {
				Debug.LogErrorFormat("Failed to load '{0}' (service '{1}'). {2}", filename, serviceId,
					req.error);
				ResultCode = ApiResultCode.UnknownError;
				req.Dispose();
				yield break;
			}

			JsonNode json;
			if (req.responseCode != 200 || !JsonNode.TryParseJsonString(req.downloadHandler.text, out json)) {
				Debug.LogErrorFormat("Failed to parse '{0}' (service '{1}')", filename, serviceId);
				ResultCode = ApiResultCode.FailedToParse;
				req.Dispose();
				yield break;
			}

			req.Dispose();

			// A body that isn't an object becomes an empty object; "@v" records the revision it
			// was fetched at.
			var data = json.AsObject ?? new JsonObject();
			data.Set("@v", version);
			_servicesData.Add(serviceId, data);
		}
	}
}
