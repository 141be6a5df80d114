/*
 * The kept file hive-cms.json has the form {v, data: {service id: object}}. Run loads it, and
 * either LoadJson callback leaves it empty. Run then gives each service its part and calls
 * Configure, and finally starts UpdateServices as a coroutine. UpdateServices sends each service's
 * "@v" version. On success, each returned object becomes RemoteData and goes through ProcessUpdate
 * before the file is written again.
 */
using System.Collections;
using Hive.Json;
using UnityEngine;

namespace Hive.Cms {
	// Runs the CMS when the SDK starts: services are configured from the data kept from the last
	// start, then the data newer than each service's version is fetched, handed over and kept.
	internal class HiveCmsPlugin : IHivePlugin, IServiceUpdaterContext {
		private const string FileName = "hive-cms.json";
		private readonly HiveCmsConfig _config;

		public HiveCmsPlugin(HiveCmsConfig config) {
			_config = config;
		}

		public void Run() {
			var saved = new JsonObject();
			Storage.LoadJson(FileName, saved, e => saved.Clear(), e => saved.Clear());
			var data = saved.OptObject("data") ?? new JsonObject();

			foreach (var svc in _config.Services) {
				svc.LocalData = data.OptObject(svc.ServiceIdentifier) ?? new JsonObject();
				svc.Configure();
			}

			HiveFoundation.Instance.StartCoroutine(UpdateServices());
		}

		private IEnumerator UpdateServices() {
			var request = _config.Client.CreateServicesDataRequest();
			foreach (var svc in _config.Services) {
				request.AddServiceVersion(svc.ServiceIdentifier, svc.LocalData.OptInt32("@v", 0));
			}

			yield return new TryExecuteCoroutine(request.Send());

			if (!request.Success) {
				// On failure the coroutine stops early, so the kept file stays as it was.
				Debug.LogWarning("Hive CMS: services data not updated: " + request.ResultCode);
				yield break;
			}

			var remote = request.GetServicesData();
			var data = new JsonObject();
			foreach (var svc in _config.Services) {
				var svcData = remote.OptObject(svc.ServiceIdentifier);
				if (svcData != null) {
					svc.RemoteData = svcData;
					yield return new TryExecuteCoroutine(svc.ProcessUpdate(this));
				}

				// A service that got nothing new keeps its local data, so the saved file still
				// lists every service.
				data.Add(svc.ServiceIdentifier, svcData ?? svc.LocalData);
			}

			var saved = new JsonObject();
			saved.Set("v", request.ServicesDataVersion);
			saved.Add("data", data);
			Storage.SaveJson(FileName, saved);
		}
	}
}
