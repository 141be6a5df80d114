/*
 * Outcomes a request reports; Ok is the first member, so it is also the default value.
 */
namespace Hive.Cms.Api {
	public enum ApiResultCode {
		Ok,
		FailedToLoad,
		FailedToParse,
		UnexpectedResponse,
		UnknownError
	}
}
