// Stands in for UnityEngine.WWW: fetches the URL through UnityWebRequest/HttpClient for real (small working replacement, web requests).
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : AsyncOperation, IDisposable
	{
		readonly UnityWebRequest _request;

		public WWW(string url)
		{
			_request = UnityWebRequest.Get(url);
			_request.SendWebRequest();
		}

		public override bool isDone { get { return _request.isDone; } }
		public string text { get { return isDone && _request.error == null ? _request.downloadHandler.text : ""; } }
		public void Dispose() { _request.Dispose(); }
	}
}
