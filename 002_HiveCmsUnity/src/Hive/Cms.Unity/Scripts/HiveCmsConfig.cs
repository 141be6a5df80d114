using System.Collections.Generic;
using Hive.Cms.Api;

namespace Hive.Cms {
	public class HiveCmsConfig {
		private readonly List<HiveCmsService> _services = new List<HiveCmsService>();
		private IHiveCmsClient _client;

		// Address of the web CMS backend (SetApplicationCredentials); set it before the client is made.
		public static string Endpoint { get; set; }

		internal IHiveCmsClient Client {
			get { return _client; }
		}

		internal List<HiveCmsService> Services {
			get { return _services; }
		}

		public void SetCmsClient(IHiveCmsClient client) {
			_client = client;
		}

		public HiveCmsConfig AddService(HiveCmsService service) {
			_services.Add(service);
			return this;
		}
	}
}
