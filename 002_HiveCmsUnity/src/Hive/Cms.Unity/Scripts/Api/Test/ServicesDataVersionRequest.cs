/*
 * Stub: Send does nothing, the version is always 0, and ResultCode keeps its default Ok.
 */
using System.Collections;

namespace Hive.Cms.Api.Test {
	internal class ServicesDataVersionRequest : ApiRequest, IServicesDataVersionRequest {
		public ServicesDataVersionRequest() {
		}

		public int ServicesDataVersion {
			get { return 0; }
		}

		public override IEnumerator Send() {
			return null;
		}
	}
}
