/*
 * Fetches text from a URL as a coroutine on a lazily created GameObject named Web, so static
 * callers need no object in the scene.
 */
using System;
using UnityEngine;

namespace Alpha
{
	public class Web : MonoBehaviour
	{
		private static Web _instance;
		private static Web instance
		{
			get
			{
				if (_instance == null) 
				{
					_instance = new GameObject ("Web").AddComponent <Web>();
				}
				return _instance;
			}
		}

		public static void GetText(string url, Action<string> callback)
		{
			instance.StartCoroutine (GetHtmlStreamAsync (url, callback));
		}


		private static System.Collections.IEnumerator GetHtmlStreamAsync(string url, Action<string> callBack)
		{
			var req = new WWW (url);
			yield return req;
			// An empty body is reported as null. The callback is optional and runs after the
			// request is disposed.
			var res = req.text == String.Empty ? null : req.text;
			req.Dispose();
			if (callBack != null)
			{
				callBack (res);
			}
		}
	}
}
