/*
 * Base for backend requests: Send runs as a coroutine and sets ResultCode, and Success means it
 * ended Ok.
 */
using System.Collections;

namespace Hive.Cms.Api {
	public abstract class ApiRequest : IApiRequest {
		public ApiResultCode ResultCode { get; protected set; }

		public virtual bool Success {
			get { return ResultCode == ApiResultCode.Ok; }
		}

		public abstract IEnumerator Send();
	}
}
