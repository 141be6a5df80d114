using System;
using System.IO;
using TouchScript;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	// The game booted once in the test process, as the host boots it, for the tests that set state or stand-ins directly.
	public sealed class InProcessGame
	{
		private static bool _booted;

		public static void Boot()
		{
			// Booting happens once per test process; every later test works on the same game and
			// whatever earlier ones left in it.
			if (_booted)
			{
				return;
			}
			_booted = true;
			Engine.DataPath = Path.Combine(Path.GetTempPath(), "dictator-inproc-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Engine.DataPath);
			Program.RegisterScenes();
			SceneManager.LoadScene("Boot");
			Program.Frames(2f);
		}

		public static void Frames(float seconds)
		{
			Program.Frames(seconds);
		}

		// Runs frames until the condition holds, for at most the given seconds.
		public static void Until(Func<bool> condition, float seconds)
		{
			// Steps of 0.1 s; the condition may still be false when time runs out, so callers
			// assert afterwards.
			for (float t = 0; t < seconds && !condition(); t += 0.1f)
			{
				Program.Frames(0.1f);
			}
		}

		public static bool Tap(string name)
		{
			GameObject target = Program.Touchable(name);
			Assert.True(target != null, "nothing named " + name + " to tap on:\n" + Program.Screen());
			bool tapped = TouchManager.Tap(target);
			Program.Frames(1f / 30f);
			return tapped;
		}

		public static string Screen()
		{
			return Program.Screen();
		}

		// Closes the "New achievement!" dialogs that what this and other tests did has gained.
		public static void CloseAchievements()
		{
			for (int i = 0; i < 3 && Screen().Contains("New achievement!"); i++)
			{
				Tap("CloseButton");
				Frames(2);
			}
		}
	}

	/// <summary>
	/// Tests in this collection share the one booted game and its static state, so they must not
	/// run in parallel.
	/// </summary>
	[CollectionDefinition("InProcess", DisableParallelization = true)]
	public class InProcessCollection
	{
	}
}
