using System.Collections;
using Hive.Json;

namespace Hive.Cms {
	public abstract class HiveCmsService {
		public abstract string ServiceIdentifier { get; }

		// Data kept from the last update (empty on the first start); "@v" holds its version.
		public JsonObject LocalData { get; internal set; }

		// Newer data fetched at this start; set before ProcessUpdate.
		public JsonObject RemoteData { get; internal set; }

		protected internal virtual void Configure() {
		}

		protected internal virtual IEnumerator ProcessUpdate(IServiceUpdaterContext context) {
			return null;
		}
	}
}
