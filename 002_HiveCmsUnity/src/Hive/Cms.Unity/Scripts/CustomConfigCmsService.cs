/*
 * Base for app config services under the id appCfgSvc: subclasses override FillProperties, which
 * gets LocalData at Configure and RemoteData on each update, and the update completes
 * synchronously.
 */
using System.Collections;
using Hive.Json;

namespace Hive.Cms {
	public class CustomConfigCmsService : HiveCmsService {
		public CustomConfigCmsService() {
		}

		public override string ServiceIdentifier {
			get { return "appCfgSvc"; }
		}

		protected internal override void Configure() {
			FillProperties(LocalData);
		}

		protected internal override IEnumerator ProcessUpdate(IServiceUpdaterContext context) {
			FillProperties(RemoteData);
			return null;
		}

		protected virtual void FillProperties(JsonObject data) {
		}
	}
}
