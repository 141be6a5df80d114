// Stands in for UnityEngine.TextAsset: a data file from the Resources folder (plain stand-in, engine).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}
}
