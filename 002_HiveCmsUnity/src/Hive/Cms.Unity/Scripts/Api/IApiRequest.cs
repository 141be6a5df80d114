/*
 * An API request sent as a coroutine, then read for its result code and success.
 */
using System.Collections;

namespace Hive.Cms.Api {
	public interface IApiRequest {
		ApiResultCode ResultCode { get; }
		bool Success { get; }
		IEnumerator Send();
	}
}
