// Stands in for UnityEngine.Networking.UnityWebRequestAsyncOperation: done when the request has its answer (small working replacement, web requests).
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest _request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			_request = request;
		}

		public override bool isDone { get { return _request.isDone; } }
	}
}
