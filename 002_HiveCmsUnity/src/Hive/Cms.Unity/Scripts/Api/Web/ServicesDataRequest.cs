/*
 * Fetches the package list, adds every listed version into ServicesDataVersion, and downloads data
 * only for services registered through AddServiceVersion whose listed version is newer than the
 * registered one. Each downloaded object goes into one JsonObject keyed by service id and is
 * tagged with its version under "@v". Send has to run as a coroutine before the data and version
 * are read. A failing step stops it and leaves that step's result code.
 */
using System.Collections;
using System.Collections.Generic;
using Hive.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Hive.Cms.Api.Web {
	// The web backend answers as the legacy container does: "packages.json" lists { svc, rv, name },
	// and each service's data is the JSON object at "<endpoint>/<name>"; every request carries the application's credentials.
	class ServicesDataRequest : ApiRequest, IServicesDataRequest {
		private readonly Dictionary<string, int> _svcVer = new Dictionary<string, int>();
		private string _endpoint;
		private string _applicationId;
		private string _applicationKey;
		private JsonObject _servicesData;
		private int _servicesDataVersion;

		public ServicesDataRequest(string url) {
			_endpoint = url;
		}

		internal ServicesDataRequest(string url, string applicationId, string applicationKey) : this(url) {
			_applicationId = applicationId;
			_applicationKey = applicationKey;
		}

		public int ServicesDataVersion {
			get { return _servicesDataVersion; }
		}

		public void AddServiceVersion(string serviceId, int version) {
			// Dictionary.Add throws on a duplicate id, so each service can be registered only once
			// per request.
			_svcVer.Add(serviceId, version);
		}

		public JsonObject GetServicesData() {
			return _servicesData;
		}

		internal static UnityWebRequest Get(string url, string applicationId, string applicationKey) {
			var req = UnityWebRequest.Get(url);
			req.SetRequestHeader("X-Application-Id", applicationId);
			req.SetRequestHeader("X-Application-Key", applicationKey);
			return req;
		}

		public override IEnumerator Send() {
			var req = Get(_endpoint + "/packages.json", _applicationId, _applicationKey);
			yield return req.SendWebRequest();

			JsonNode json;
			var rc = ServicesDataVersionRequest.Parse(req, out json);
			if (rc == ApiResultCode.Ok && json.AsArray == null) {
				rc = ApiResultCode.UnexpectedResponse;
			}

			if (rc != ApiResultCode.Ok) {
				ResultCode = rc;
				yield break;
			}

			_servicesData = new JsonObject();
			_servicesDataVersion = 0;
			foreach (JsonNode node in json.AsArray) {
				var serviceId = node.GetString("svc");
				var version = node.GetInt32("rv");
				// Services that are not registered, or not newer, still count toward the total;
				// for example, listed versions 3 and 5 give 8.
				_servicesDataVersion += version;

				int v;
				if (_svcVer.TryGetValue(serviceId, out v) && v < version) {
					yield return DownloadServiceData(serviceId, version, node.GetString("name"));
					// DownloadServiceData sets ResultCode itself; a failed download ends Send and
					// keeps the data already gathered.
					if (ResultCode != ApiResultCode.Ok) {
						yield break;
					}
				}
			}

			ResultCode = ApiResultCode.Ok;
		}

		private IEnumerator DownloadServiceData(string serviceId, int version, string filename) {
			var req = Get(_endpoint + "/" + filename, _applicationId, _applicationKey);
			yield return req.SendWebRequest();

			JsonNode json;
			ResultCode = ServicesDataVersionRequest.Parse(req, out json);
			if (ResultCode != ApiResultCode.Ok) {
				Debug.LogErrorFormat("Failed to load or parse '{0}' (service '{1}')", filename, serviceId);
				yield break;
			}

			// A body that is not an object is stored as an empty object, so the version tag can
			// still be set.
			var data = json.AsObject ?? new JsonObject();
			data.Set("@v", version);
			_servicesData.Add(serviceId, data);
		}
	}
}
