/*
 * Runs the Hive CMS plugin against its three backends and checks what reaches GameConfigService
 * and the kept hive-cms.json: the resource-based test backend, a legacy storage URL and a web
 * endpoint with application credentials. Each run builds the plugin through AddHiveCms into a
 * local Builder, starts it and steps engine frames until the plugin logs or rewrites the kept
 * file. A local HttpListener server answers the files a test sets and records every path and
 * credential header it receives. The constructor boots the in-process game, and Dispose puts the
 * static Endpoint and the test backend back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Hive;
using Hive.Cms;
using Hive.Cms.Api;
using Hive.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The CMS as the SDK runs it at start (HiveCmsPlugin through AddHiveCms), against its three backends, filling the game's GameConfigService.
	[Collection("InProcess")]
	public class CmsTests : IDisposable
	{
		/// <summary>
		/// Two listed services at rv 4 and 2, of which only appCfgSvc is registered, so news.json
		/// is never to be fetched; the asserts expect the data version to be the sum of the rv
		/// values, 4+2=6, and 5+2=7 once appCfgSvc's rv becomes 5.
		/// </summary>
		private const string Packages = "[{\"svc\":\"appCfgSvc\",\"rv\":4,\"name\":\"app.json\"},{\"svc\":\"news\",\"rv\":2,\"name\":\"news.json\"}]";

		public CmsTests()
		{
			InProcessGame.Boot();
		}

		public void Dispose()
		{
			// The shipped resource's values again, for the other in-process tests.
			HiveCmsConfig.Endpoint = null;
			Run(config => config.UseTestBackend());
		}

		[Fact]
		public void TestBackendFillsTheConfigServiceFromTheResourceAndKeepsIt()
		{
			string resources = Engine.ResourcesPath;
			Engine.ResourcesPath = Directory.CreateTempSubdirectory().FullName;
			try
			{
				// A remote resource at version 7 in a fresh temp folder; the asserts check both
				// its values in the service and that v and @v are kept as given.
				File.WriteAllText(Path.Combine(Engine.ResourcesPath, "hive-cms-remote.json"), "{\"v\":7,\"data\":{\"appCfgSvc\":{\"@v\":7,\"TapdaqPeriodOnResult\":4,\"CrossPromoEnabled\":true}}}");
				// No "not updated" line in the log means the update went through.
				Assert.DoesNotContain("not updated", Run(config => config.UseTestBackend()));
				Assert.Equal(4, GameConfigService.TapdaqPeriodOnResult);
				Assert.True(GameConfigService.CrossPromoEnabled);
				Assert.Equal(7, Kept().OptInt32("v"));
				Assert.Equal(7, Kept().OptObject("data").OptObject("appCfgSvc").OptInt32("@v"));
			}
			finally
			{
				Engine.ResourcesPath = resources;
			}
			// Back on the shipped resources, a new run overwrites the kept data, and the service
			// reads 3 and false again.
			Run(config => config.UseTestBackend());
			Assert.Equal(3, GameConfigService.TapdaqPeriodOnResult);
			Assert.False(GameConfigService.CrossPromoEnabled);
		}

		[Fact]
		public void LegacyBackendFetchesOnlyNewerDataOfRegisteredServices()
		{
			using (Server server = new Server())
			{
				server.Files["/c/packages.json"] = Packages;
				server.Files["/c/app.json"] = "{\"TapdaqPeriodOnResult\":5,\"CrossPromoEnabled\":true}";
				Action<HiveCmsConfig> legacy = config => config.UseLegacyAzureStorageBackend(server.Url + "/c");
				// With no kept file, the first run has no version to compare and fetches every
				// registered service.
				Storage.Delete("hive-cms.json");
				Run(legacy);
				Assert.Equal(5, GameConfigService.TapdaqPeriodOnResult);
				Assert.True(GameConfigService.CrossPromoEnabled);
				Assert.Equal(6, Kept().OptInt32("v"));
				Assert.Equal(4, Kept().OptObject("data").OptObject("appCfgSvc").OptInt32("@v"));
				Assert.DoesNotContain("/c/news.json", server.Requests);

				// The next start: same version, nothing fetched; a newer one is fetched.
				server.Files["/c/app.json"] = "{\"TapdaqPeriodOnResult\":9}";
				Run(legacy);
				Assert.Equal(5, GameConfigService.TapdaqPeriodOnResult);
				// app.json was requested once over both runs: the second run saw version 6 again
				// and fetched only packages.json, so 5 stays although app.json changed.
				Assert.Single(server.Requests, "/c/app.json");
				// Raising appCfgSvc's rv to 5 lifts the total to 7, above the kept 6, so app.json
				// is fetched again and 9 arrives.
				server.Files["/c/packages.json"] = Packages.Replace("\"rv\":4", "\"rv\":5");
				Run(legacy);
				Assert.Equal(9, GameConfigService.TapdaqPeriodOnResult);
				Assert.Equal(7, Version(legacy));
			}
		}

		[Fact]
		public void WebBackendFetchesFromTheEndpointWithTheCredentials()
		{
			using (Server server = new Server())
			{
				server.Files["/web/packages.json"] = Packages;
				server.Files["/web/app.json"] = "{\"TapdaqPeriodOnResult\":6}";
				// The web backend takes its address from the static Endpoint, which Run reads, so
				// it is set before the run.
				HiveCmsConfig.Endpoint = server.Url + "/web";
				Action<HiveCmsConfig> web = config => config.SetApplicationCredentials("dictator", "secret");
				Storage.Delete("hive-cms.json");
				Run(web);
				Assert.Equal(6, GameConfigService.TapdaqPeriodOnResult);
				Assert.Equal(6, Kept().OptInt32("v"));
				Assert.Equal(6, Version(web));
				Assert.All(server.Requests, r => Assert.StartsWith("/web/", r));
				// The set collapses repeated headers: every request carried the same id and key
				// pair.
				Assert.Equal(new[] { "dictator secret" }, new HashSet<string>(server.Keys));
			}
		}

		[Fact]
		public void FailedFetchReportsItsCodeAndKeepsTheKeptData()
		{
			// Kept data with TapdaqPeriodOnResult 0 under appCfgSvc; after the failed runs the
			// service is expected to read 1.
			JsonObject kept = new JsonObject();
			kept.Add("data", new JsonObject());
			kept.OptObject("data").Add("appCfgSvc", new JsonObject());
			kept.OptObject("data").OptObject("appCfgSvc").Set("TapdaqPeriodOnResult", 0);
			string resources = Engine.ResourcesPath;
			Engine.ResourcesPath = Directory.CreateTempSubdirectory().FullName;
			try
			{
				Storage.SaveJson("hive-cms.json", kept);
				// The empty temp resources folder has no hive-cms-remote.json, which the test
				// backend reports as FailedToLoad.
				Assert.Contains("not updated: FailedToLoad", Run(config => config.UseTestBackend()));
				Assert.Equal(1, GameConfigService.TapdaqPeriodOnResult);
				// A cut-off JSON body gives FailedToParse instead.
				File.WriteAllText(Path.Combine(Engine.ResourcesPath, "hive-cms-remote.json"), "{\"v\":");
				Assert.Contains("not updated: FailedToParse", Run(config => config.UseTestBackend()));
			}
			finally
			{
				Engine.ResourcesPath = resources;
			}

			using (Server server = new Server())
			{
				HiveCmsConfig.Endpoint = server.Url;
				// The same four failing answers go to both the legacy backend and the web backend,
				// both pointed at the server root.
				foreach (Action<HiveCmsConfig> backend in new Action<HiveCmsConfig>[] { c => c.UseLegacyAzureStorageBackend(server.Url), c => c.SetApplicationCredentials("id", "key") })
				{
					// An object where a list is expected is UnexpectedResponse; a cut-off list is
					// FailedToParse.
					server.Files["/packages.json"] = "{\"svc\":\"appCfgSvc\"}";
					Assert.Contains("not updated: UnexpectedResponse", Run(backend));
					server.Files["/packages.json"] = "[{\"svc\":";
					Assert.Contains("not updated: FailedToParse", Run(backend));
					server.Files["/packages.json"] = Packages;
					// A 503 status with a valid body is also expected to report FailedToParse.
					server.Status = 503;
					Assert.Contains("not updated: FailedToParse", Run(backend));
					server.Status = 200;
					Assert.Contains("not updated: FailedToParse", Run(backend));   // a listed service's file is missing
				}
			}
			// FreePort has already released the port it found, so nothing listens there and both
			// backends fail to connect with UnknownError.
			string nobody = "http://127.0.0.1:" + Server.FreePort();
			HiveCmsConfig.Endpoint = nobody;
			Assert.Contains("not updated: UnknownError", Run(c => c.UseLegacyAzureStorageBackend(nobody)));
			Assert.Contains("not updated: UnknownError", Run(c => c.SetApplicationCredentials("id", "key")));
			// After every failed run above, the service still reads 1.
			Assert.Equal(1, GameConfigService.TapdaqPeriodOnResult);
		}

		/// <summary>
		/// Keeps the one plugin AddHiveCms adds, so Run can start it; a later AddPlugin would
		/// replace it.
		/// </summary>
		private sealed class Builder : IHiveHostBuilder
		{
			public IHivePlugin Plugin;

			public IHiveHostBuilder AddPlugin(IHivePlugin plugin)
			{
				Plugin = plugin;
				return this;
			}
		}

		// Starts the CMS as the SDK does, with the game's config service, and runs frames until its update has ended; returns what it logged.
		private static string Run(Action<HiveCmsConfig> backend)
		{
			Builder builder = new Builder();
			// The null callback is cast to pick the Action<GameConfigService> overload; its
			// returned config is passed to backend, which chooses the backend.
			builder.AddHiveCms(config => backend(config.AddAppConfigService<GameConfigService>((Action<GameConfigService>)null)));
			string file = Path.Combine(HiveFoundation.Instance.InternalStoragePath, "hive-cms.json");
			// Backdating the kept file lets the wait below spot a rewrite by a later write time,
			// even for a run that logs nothing.
			DateTime old = new DateTime(2000, 1, 1);
			if (File.Exists(file))
			{
				File.SetLastWriteTimeUtc(file, old);
			}
			StringWriter log = new StringWriter();
			TextWriter error = Console.Error;
			// The CMS's "Hive CMS" line is read from Console.Error, which the finally block
			// restores even when Until's assert throws.
			Console.SetError(log);
			try
			{
				builder.Plugin.Run();
				Until(() => log.ToString().Contains("Hive CMS") || File.GetLastWriteTimeUtc(file) > old);
			}
			finally
			{
				Console.SetError(error);
			}
			return log.ToString();
		}

		// The services data version that the client's own version request fetches.
		private static int Version(Action<HiveCmsConfig> backend)
		{
			HiveCmsConfig config = new HiveCmsConfig();
			backend(config);
			// Client is a non-public property, read by reflection to ask the backend for its
			// version directly.
			IHiveCmsClient client = (IHiveCmsClient)typeof(HiveCmsConfig).GetProperty("Client", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(config);
			IServicesDataVersionRequest request = client.CreateServicesDataVersionRequest();
			bool done = false;
			// The request's enumerator runs as a coroutine on HiveFoundation, and done is set once
			// it has finished.
			HiveFoundation.Instance.StartCoroutine(Send(request.Send(), () => done = true));
			Until(() => done);
			Assert.Equal(ApiResultCode.Ok, request.ResultCode);
			return request.ServicesDataVersion;
		}

		private static IEnumerator Send(IEnumerator request, Action done)
		{
			yield return request;
			done();
		}

		private static void Until(Func<bool> done)
		{
			// Steps the engine at 1/30 s per frame, sleeping 5 ms between steps, for at most 20
			// real seconds before the assert.
			for (DateTime end = DateTime.UtcNow.AddSeconds(20); !done() && DateTime.UtcNow < end; Thread.Sleep(5))
			{
				Engine.Frame(1f / 30f);
			}
			Assert.True(done(), "the CMS request did not end");
		}

		private static JsonObject Kept()
		{
			JsonObject kept = new JsonObject();
			// Loads the kept hive-cms.json into a fresh object; the tests read it through OptInt32
			// and OptObject.
			Storage.LoadJson("hive-cms.json", kept, null, null);
			return kept;
		}

		// A CMS server on 127.0.0.1 at a free port: answers the files set (status Status), 404 for the others.
		private sealed class Server : IDisposable
		{
			/// <summary>
			/// Answer runs on listener threads, so Requests and Keys are added to under the lock on
			/// Files.
			/// </summary>
			private readonly HttpListener _listener = new HttpListener();
			public readonly string Url = "http://127.0.0.1:" + FreePort();
			public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
			public readonly List<string> Requests = new List<string>();
			public readonly List<string> Keys = new List<string>();
			public int Status = 200;

			public Server()
			{
				_listener.Prefixes.Add(Url + "/");
				_listener.Start();
				_listener.BeginGetContext(Answer, null);
			}

			public static int FreePort()
			{
				// Binding port 0 lets the system choose a free loopback port, which is read and
				// then released.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				return port;
			}

			private void Answer(IAsyncResult result)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.EndGetContext(result);
					// The next BeginGetContext is armed right after each EndGetContext; once
					// Dispose closes the listener, EndGetContext throws and the chain ends.
					_listener.BeginGetContext(Answer, null);
				}
				catch (Exception)
				{
					return;
				}
				string path = context.Request.Url.AbsolutePath;
				string body;
				lock (Files)
				{
					Requests.Add(path);
					// A missing header joins as an empty string, so requests without credentials
					// record a single space.
					Keys.Add(context.Request.Headers["X-Application-Id"] + " " + context.Request.Headers["X-Application-Key"]);
					body = Files.TryGetValue(path, out body) ? body : null;
				}
				// Paths without a set file get 404 and "not found"; set files get the current
				// Status, even when it is an error code.
				context.Response.StatusCode = body == null ? 404 : Status;
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}

			public void Dispose()
			{
				_listener.Close();
			}
		}
	}
}
