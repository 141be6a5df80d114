using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Alpha;
using Hive.GameCenter;
using TouchScript;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Issue 8 jobs 1-5: the main menu's pages, settings, statistics, achievements and rating.
	[Collection("InProcess")]
	public class MainMenuTests
	{
		[Fact]
		public void GeneralPageOpensEachPageAndBackReturns()
		{
			using (HostSession game = new HostSession())
			{
				// Back during the page's slide-in is ignored; Back on a page returns; Back on the General page quits.
				string output = game.Play("wait 2", "tap OptionsButton", "back", "wait 2", "screen", "back", "wait 2",
					"tap AchievementsButton", "wait 2", "screen", "tap BackButton", "wait 2",
					"tap StatisticButton", "wait 2", "screen", "back", "wait 2", "screen", "back", "wait 1", "tap OptionsButton", "wait 2", "screen");
				Assert.Matches(new Regex("SETTINGS.*ACHIEVEMENTS.*Golden Age.*STATISTICS.*Turns.*\\[Campaign\\]", RegexOptions.Singleline), output);
				// The last Back quits on the General page, so the output ends with the screen
				// printed before it and the later commands never run.
				Assert.EndsWith("[Campaign]\n  Play\n", output.Replace("\r", ""));
				// A second SETTINGS screen would mean the commands after the quitting Back still
				// ran.
				Assert.Single(Regex.Matches(output, "SETTINGS"));
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void LanguageAndSoundChoicesAreKeptAfterRestart()
		{
			using (HostSession game = new HostSession())
			{
				string first = game.Play("wait 2", "tap OptionsButton", "wait 2", "tap ru", "tap SFX", "tap Music", "wait 1", "screen");
				Assert.Contains("НАСТРОЙКИ", first);
				Assert.Contains("сбросить подсказки", first);
				string player = Path.Combine(game.Data, "Hive", "player.dat");
				Assert.Contains("Player.MusicEnabled\u0005False", File.ReadAllText(player));
				Assert.Contains("Player.SxfEnabled\u0005False", File.ReadAllText(player));

				// The restart comes back in Russian and muted; sound switched on again is kept, music stays off; German is offered too.
				string second = game.Play("wait 2", "screen", "tap OptionsButton", "wait 2", "tap SFX", "wait 1", "tap de", "wait 1", "screen");
				Assert.Contains("Играть", second);
				Assert.Contains("EINSTELLUNGEN", second);
				Assert.Contains("Player.SxfEnabled\u0004True", File.ReadAllText(player));
				Assert.Contains("Player.MusicEnabled\u0005False", File.ReadAllText(player));
				Assert.DoesNotContain("Exception", game.Errors);
				Assert.DoesNotContain("Language not available", game.Errors);
			}
		}

		[Fact]
		public void SoundTogglesSwitchTheSoundManagerBothWays()
		{
			ToMenu();
			Tap("OptionsButton");
			// The starting state is read first because earlier tests on the shared game may have
			// left either sound muted.
			bool sfx = SoundManager.Instance.MuteSfx, music = SoundManager.Instance.MuteMusic;
			Tap("SFX");
			Assert.Equal(!sfx, SoundManager.Instance.MuteSfx);
			// SfxEnabled is the inverse of MuteSfx, so after one tap it equals the starting
			// MuteSfx.
			Assert.Equal(sfx, Player.Instance.SfxEnabled);
			Assert.Equal(music, SoundManager.Instance.MuteMusic);
			Tap("SFX");
			Tap("Music");
			Assert.Equal(sfx, SoundManager.Instance.MuteSfx);
			Assert.Equal(!sfx, Player.Instance.SfxEnabled);
			Assert.Equal(music, Player.Instance.MusicEnabled);
			Tap("Music");
			Assert.Equal(!music, Player.Instance.MusicEnabled);
		}

		[Fact]
		public void ResetHintsBringsTheTutorialBack()
		{
			using (HostSession game = new HostSession())
			{
				// The first game walks through the tutorial and ends; the second has none; after "reset hints" it is back.
				string[] leave = { "tap MenuButton", "wait 2", "tap Yes", "wait 6", "tap ExitButton", "wait 4", "tap CloseButton", "wait 3" };
				string output = game.Play(new[] { "wait 2", "tap Campaign", "wait 6", "tap Army", "wait 3", "tap YesButton", "wait 4", "tap ContinueButton", "wait 4" }
					.Concat(leave).Concat(new[] { "tap Campaign", "wait 4", "screen" }).Concat(leave)
					.Concat(new[] { "tap OptionsButton", "wait 2", "tap ResetHintsButton", "wait 3", "screen" }).ToArray());
				// The first game prints no screen, so the first [RepHint] belongs to the second
				// game and the last to the screen after the reset.
				int second = output.IndexOf("[RepHint]"), reset = output.LastIndexOf("[RepHint]");
				Assert.True(second < reset, output);
				Assert.DoesNotContain("Welcome, Mr President!", output.Substring(second, reset - second));
				Assert.Contains("Welcome, Mr President!", output.Substring(reset));
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void ResetHintsReturnsTheTutorialConsulOnlyOnce()
		{
			InProcessGame.Boot();
			// Skipping first gives the reset something to undo; the consul comes back on the first
			// reset only.
			Player.Instance.SkipTutorial();
			int consuls = Player.Instance.Consul;
			Player.Instance.ResetTutorial();
			Assert.True(Player.Instance.MainTutorial);
			Assert.Equal(consuls + 1, Player.Instance.Consul);
			Player.Instance.ResetTutorial();
			Assert.Equal(consuls + 1, Player.Instance.Consul);
		}

		[Fact]
		public void RestorePurchasesShowsTheWaitAndRestoresNothing()
		{
			ToMenu();
			// With NoAds false beforehand, restoring nothing shows as it staying false.
			Player.Instance.NoAds = false;
			Tap("OptionsButton");
			// TouchManager.Tap is called directly because the Tap helper runs two seconds of
			// frames, after which the wait would be gone.
			Assert.True(TouchManager.Tap(Named("RestoreButton").First()));
			Assert.Contains("Please wait", InProcessGame.Screen());
			// The private field _dotSprite is read by name; renaming that field breaks this line
			// only at run time.
			Sprite dot = (Sprite)typeof(UIWaitingIndicator).GetField("_dotSprite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UnityEngine.Object.FindObjectOfType<UIWaitingIndicator>());
			Assert.True(dot != null);
			InProcessGame.Frames(1);
			// Unity's overloaded == is true for a destroyed object, which is what this checks.
			Assert.True(dot == null); // the wait's dot sprite goes with it
			string screen = InProcessGame.Screen();
			Assert.DoesNotContain("Please wait", screen);
			Assert.Contains("restore purchases", screen);
			Assert.False(Player.Instance.NoAds);
		}

		[Fact]
		public void StatisticsCountTheGamePlayed()
		{
			using (HostSession game = new HostSession())
			{
				// One answered audience, the next turn, then leaving the game; the longest rule is the turn it ended on. The pan is typed with two spaces.
				string output = game.Play("wait 2", "tap Campaign", "wait 6", "tap Army", "wait 3", "tap YesButton", "wait 4", "tap ContinueButton", "wait 4",
					"tap MenuButton", "wait 2", "tap Yes", "wait 6", "tap ExitButton", "wait 4", "tap StatisticButton", "wait 2", "screen", "pan Scroll  0 60", "wait 3", "screen");
				output = output.Replace("\r", "");
				Assert.Contains("STATISTICS", output);
				Assert.Contains("  1\n    Turns\n  2\n    Longest rule\n", output);
				// "0 / 33" is gained over all achievements; this fresh save has gained none.
				Assert.Contains("  0 / 33\n    Achievements\n  1\n    \"Yes\" answers\n  0\n    \"No\" answers\n", output);
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void StatisticsCountPlayTimePastADayAndOnlyGainedAchievements()
		{
			InProcessGame.Boot();
			Achievement[] all = Enumerable.Range(0, GameCenter.Achievements.Count).Select(i => GameCenter.Achievements[i] as Achievement).ToArray();
			// First throws if every achievement is already gained; gaining one makes the count
			// below at least 1.
			Achievement open = all.First(a => !a.Gained);
			open.Value = open.MaxValue;
			ToMenu();
			// 26 hours 3 minutes 4 seconds with the session starting now, so the counter reads
			// 26:03:04 plus the seconds the test takes; hours past a day are not folded into days.
			Player.Instance.InGameTicks = new TimeSpan(26, 3, 4).Ticks;
			AppDelegate.SessionTicks = Player.Instance.SafeUtcNow.Ticks;
			int gained = all.Count(a => a.Gained);
			// At least one must be gained and one still open, or the "gained / all" text would not
			// show the counting.
			Assert.InRange(gained, 1, all.Length - 1);
			Tap("StatisticButton");
			Assert.StartsWith("26:03:0", Counter("Stats.TimeSpend"));
			Assert.Equal(gained + " / " + all.Length, Counter("Stats.AchievementsGained"));
		}

		[Fact]
		public void AchievementsListThePlatformViewsAndShareANewOne()
		{
			ToMenu();
			Tap("AchievementsButton");
			Assert.Contains("Bring 6 different factions to gold", InProcessGame.Screen());
			// The Google Play views are asked for; its stand-in has nobody signed in.
			Tap("achv");
			Tap("lb");
			Assert.False(GameCenter.Authenticated);

			// Needs two open achievements on the shared game; open[1] throws if earlier tests have
			// gained all but one.
			Achievement[] open = Enumerable.Range(0, GameCenter.Achievements.Count).Select(i => GameCenter.Achievements[i] as Achievement).Where(a => !a.Gained).ToArray();
			string output = Printed(() =>
			{
				// The first new one is closed without sharing, the second is shared; a gained one raised again shows nothing.
				open[0].Value = open[0].MaxValue;
				InProcessGame.Frames(2);
				Assert.Contains("New achievement!", InProcessGame.Screen());
				Tap("CloseButton");
				// Raising a gained achievement past its maximum must show no new dialog.
				open[0].Value = open[0].MaxValue + 1;
				open[1].Value = open[1].MaxValue;
				InProcessGame.Frames(2);
				SocialButton share = UnityEngine.Object.FindObjectOfType<SocialButton>();
				share.Waiting = true; // the wait switched off and on again within a frame shows
				share.Waiting = false;
				share.Waiting = true;
				InProcessGame.Frames(0.1f);
				Assert.True(share.Waiting);
				share.Waiting = false;
				Tap("Facebook");
			});
			Assert.DoesNotContain("New achievement!", InProcessGame.Screen());
			// Only open[1] was shared, so there is exactly one [Share] line.
			Assert.Single(Regex.Matches(output, "\\[Share\\]"));
			Assert.Contains("[Share] text=" + string.Format(LangLibrary.GetText("Share.Achievement"), LangLibrary.GetText(open[1].Caption)), output);
			Assert.Contains("image=yes", output);
			// The progress is kept where the next start reads it.
			Assert.Equal(open[0].MaxValue, Player.Instance.DataRoot.GetInt32("Achievement." + open[0].Name, 0));
		}

		[Fact]
		public void RateOpensTheReviewPageAndDoesNotComeBackOnceRated()
		{
			using (HostSession game = new HostSession())
			{
				// Closing the dialog rates nothing; its Rate button (over the page's) opens the store page.
				string output = game.Play("wait 2", "tap RateButton", "wait 2", "tap CloseButton", "wait 2", "tap RateButton", "wait 2", "screen", "tap RateButton", "wait 2");
				// The second RateButton tap opens the dialog and the third hits the dialog's own
				// button; the first dialog was closed, so one store page opens.
				Assert.Single(Regex.Matches(output, "OpenURL"));
				Assert.Contains("Enjoying your rule?", output.Substring(0, output.IndexOf("[OpenURL]")));
				Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.ixlaria.dictator\n", output.Replace("\r", ""));
				string restarted = game.Play("wait 2", "screen");
				Assert.Contains("[StatisticButton]", restarted);
				// Once rated, the button is gone after a restart.
				Assert.DoesNotContain("RateButton", restarted);
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void ASceneSwitchStartedAsTheLastOneEndsCompletesToo()
		{
			ToMenu();
			SceneTranslatorManager scenes = SceneTranslatorManager.Instance;
			// The callback starts a second switch when the first one ends; six seconds cover both.
			scenes.AddCallback(() => scenes.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Left)));
			scenes.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Right));
			InProcessGame.Frames(6);
			Assert.False(scenes.TransitionInProgress);
		}

		// A fresh General page of the in-process game, after closing the dialogs other tests left open.
		private static void ToMenu()
		{
			InProcessGame.Boot();
			// At most ten rounds of closing every dialog with its default answer, two seconds
			// apart.
			for (int i = 0; i < 10 && SceneController.Instance.DialogsPool.InAction; i++)
			{
				foreach (Dialog open in UnityEngine.Object.FindObjectsOfType<Dialog>())
				{
					open.InvokeClosing(open.DefaultCloseAnswer);
				}
				InProcessGame.Frames(2);
			}
			SceneTranslatorManager.Instance.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
			InProcessGame.Frames(3);
		}

		private static GameObject[] Named(string name)
		{
			// Distinct because one object can carry several gestures; inactive objects are left
			// out.
			return UnityEngine.Object.FindObjectsOfType<Gesture>().Select(g => g.gameObject).Where(g => g.name == name && g.activeInHierarchy).Distinct().ToArray();
		}

		// A tap that must reach its button, then the time the screen needs to settle (a dialog takes about 1.5 s to open).
		private static void Tap(string name)
		{
			Assert.True(InProcessGame.Tap(name), "the tap did not reach " + name + ":\n" + InProcessGame.Screen());
			InProcessGame.Frames(2);
		}

		// A row of the statistics list, scrolled into view as a player pans it.
		private static string Counter(string titleKey)
		{
			GameObject scroll = Named("Scroll").Single();
			for (int i = 0; i < 30; i++)
			{
				// Rows are matched by their translated title, since that is the text a row shows.
				TitledCounter row = UnityEngine.Object.FindObjectsOfType<TitledCounter>().FirstOrDefault(c => c.TitleText == LangLibrary.GetText(titleKey));
				if (row != null)
				{
					return row.Text;
				}
				// Up to 30 pans of 100 upward; after that the exception prints the screen for the
				// missing row.
				TouchManager.Pan(scroll, new Vector2(0f, 100f));
				InProcessGame.Frames(0.5f);
			}
			throw new Xunit.Sdk.XunitException(titleKey + " is not in the list:\n" + InProcessGame.Screen());
		}

		private static string Printed(System.Action play)
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				play();
			}
			finally
			{
				// Restored in finally so an assert failing inside play does not leave later tests
				// printing into this writer.
				Console.SetOut(console);
			}
			return output.ToString();
		}
	}
}
