// Stands in for UnityEngine.Application (plain stand-in, engine).
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return Engine.DataPath; } }
		/// <summary>
		/// Always English, unlike Unity, which reports the device language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}
}
