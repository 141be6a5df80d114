// Stands in for UnityEngine.Networking.UnityWebRequest: sends the request through HttpClient for real (small working replacement, web requests).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient _client = new HttpClient();
		readonly HttpRequestMessage _message;
		Task _task;

		UnityWebRequest(HttpMethod method, string url)
		{
			_message = new HttpRequestMessage(method, url);
		}

		public DownloadHandler downloadHandler { get; } = new DownloadHandler();
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		/// <summary>
		/// This is internal here, but public in Unity.
		/// </summary>
		internal bool isDone { get { return _task != null && _task.IsCompleted; } }

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(HttpMethod.Get, uri);
		}

		public void SetRequestHeader(string name, string value)
		{
			_message.Headers.TryAddWithoutValidation(name, value);
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			_task = Run();
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task Run()
		{
			try
			{
				using (HttpResponseMessage response = await _client.SendAsync(_message))
				{
					downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
					responseCode = (long)response.StatusCode;
					if (!response.IsSuccessStatusCode)
						error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.Message;
			}
		}

		public void Dispose()
		{
			_message.Dispose();
		}
	}
}
