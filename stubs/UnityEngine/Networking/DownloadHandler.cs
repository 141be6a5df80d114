// Stands in for UnityEngine.Networking.DownloadHandler: the body of an answer (web requests).
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data { get; internal set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}
}
