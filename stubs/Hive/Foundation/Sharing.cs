// Stands in for Hive.Sharing: the native share sheet; prints what would be shared on standard output (plain stand-in, sharing).
using System;
using UnityEngine;

namespace Hive
{
	public static class Sharing
	{
		public static void ShowDialog(string text, Texture2D image)
		{
			Console.WriteLine("[Share] text=" + (text ?? "").Replace("\n", "\\n") + " image=" + (image != null ? "yes" : "none"));
		}
	}
}
