/*
 * Drives the game through scripted host sessions and checks the printed screens when the player
 * leaves, quits in the middle of a turn, or restarts. Each Play call on the same HostSession
 * starts the game again from what the previous call saved, so the calls must run in story order:
 * play, stop, start again. Between calls, save files in the session's Hive folder are edited or
 * broken to steer what the next start loads. LeaveRulesTests instead boots the game inside the
 * test process and presses keys directly.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// Leave and resume (issue 8 job 21), played through the host.
	public class ResumeTests
	{
		// Each faction's row of the report with its reputation change.
		private static string Changes(string screen)
		{
			// The pattern matches a bracketed faction header such as "[Police: 7 (1)]" followed by
			// a line holding a two-space indented signed number, and joins each name with its
			// number: "[Police: 7 (1)]\n  -2" gives "Police-2". Rows are joined with "|", so
			// comparing two results compares both the changes and their order.
			return string.Join("|", Regex.Matches(screen, @"\[(.+?): \d+ \(\d\)\]\n  ([-+]?\d+)").Select(m => m.Groups[1].Value + m.Groups[2].Value));
		}

		[Fact]
		public void MenuButtonAndBackKeyAskToLeaveAndEndTheGame()
		{
			using (HostSession game = new HostSession())
			{
				// Back shows the leave prompt and No dismisses it; MenuButton then Yes ends the
				// game; pause and resume make the app save and restore before ExitButton is
				// tapped.
				string output = game.Play("wait 2", "tap Campaign", "wait 8", "back", "wait 2", "screen", "tap No", "wait 2", "screen",
					"tap MenuButton", "wait 2", "tap Yes", "wait 4", "screen", "pause", "resume", "tap ExitButton", "wait 4");
				// Four pieces means the menu button appears exactly three times in the output; the
				// asserts then check which piece carries the prompt, the factions and the end
				// buttons.
				string[] screens = output.Split(new[] { "[MenuButton]" }, System.StringSplitOptions.None);
				Assert.Equal(4, screens.Length);
				Assert.Contains("Leave the game?", screens[0]);
				Assert.DoesNotContain("Leave the game?", screens[1]);
				Assert.Contains("[The Family]", screens[2]);
				Assert.Contains("[AgainButton]", screens[3]);
				Assert.Contains("[ExitButton]", screens[3]);
				Assert.DoesNotContain("[The Family]", screens[3]);
				Assert.Contains("[Campaign]", game.Play("wait 3", "screen")); // the ended game, saved on the pause and left for the menu, is not resumed
			}
		}

		[Fact]
		public void QuestsShowAgainAfterARestart()
		{
			using (HostSession game = new HostSession())
			{
				game.Play("wait 2");
				// The saved player is read, changed and written back while the game is stopped
				// between Play calls, so the next Play starts from the edited file.
				string file = Path.Combine(game.Data, "Hive", "player.dat");
				Hive.XmlDataFactory.DataTree player = new Hive.XmlDataFactory.DataTree();
				using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
				{
					player.Deserialize(reader);
				}
				player.SetBoolean("Player.IsQuestTutorial", false, true); // the quests' tutorial was seen
				using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
				{
					player.Serialize(writer);
				}
				// This restart reads the edited player file, so the main menu now offers the quest
				// button.
				string menu = game.Play("wait 4", "screen");
				Assert.Contains("[QuestButton]", menu);
				Assert.Contains("QUESTS", menu);
			}
		}

		[Fact]
		public void QuittingDuringAQuestionOrAReportResumesThere()
		{
			using (HostSession game = new HostSession())
			{
				string asked = game.Play("wait 2", "tap Campaign", "wait 8", "tap Army", "wait 4", "screen");
				// Group 1 is the line just above the "  Army" and "[YesButton]" lines, the
				// question text; it is empty when the layout does not match, which the next assert
				// rejects.
				string question = Regex.Match(asked, @"\n(.+)\n  Army\n  \[YesButton\]").Groups[1].Value;
				Assert.NotEqual(string.Empty, question);

				// The first screen print is of the restarted game, which must still show the same
				// question rather than the menu; answering No then brings the report.
				string resumed = game.Play("wait 3", "screen", "tap NoButton", "wait 6", "screen");
				Assert.Contains(question + "\n  Army\n  [YesButton]", resumed);
				Assert.DoesNotContain("[Campaign]", resumed);
				// The report is everything from the continue button to the end of the output.
				string report = Regex.Match(resumed, @"\[ContinueButton\][\s\S]*").Value;
				// Six pieces: one change row for each faction.
				Assert.Equal(6, Changes(report).Split('|').Length);

				string again = game.Play("wait 3", "screen", "tap ContinueButton", "wait 4", "screen");
				// Before the last menu button the restarted game shows the report again, with the
				// same changes; after it, Continue has moved on and no report is left.
				Assert.Equal(Changes(report), Changes(again.Substring(0, again.LastIndexOf("[MenuButton]"))));
				Assert.DoesNotContain("[ContinueButton]", again.Substring(again.LastIndexOf("[MenuButton]")));
				Assert.Matches(@"\n2\n\[MenuButton\]", again); // the next turn
			}
		}

		[Fact]
		public void ABrokenSaveResumesFromItsBackup()
		{
			using (HostSession game = new HostSession())
			{
				game.Play("wait 2", "tap Campaign", "wait 8", "tap Army", "wait 4");
				// The first call leaves on a question; the second restarts, answers No and leaves
				// the game saved on the report, so the backup now holds the save on the question.
				game.Play("wait 3", "tap NoButton", "wait 6");
				string session = Path.Combine(game.Data, "Hive", "session.dat");
				// Three bytes that do not load as a session.
				File.WriteAllBytes(session, new byte[] { 1, 2, 3 });
				string resumed = game.Play("wait 3", "screen");
				Assert.Contains("session.dat' is corrupted", game.Errors);
				Assert.Contains("session_old.dat' is loaded", game.Errors);
				// The backup is one save older, so the game resumes on the question and not on the
				// report.
				Assert.Contains("[NoButton]", resumed);
				Assert.DoesNotContain("[ContinueButton]", resumed);

				// With both the session and its backup broken there is nothing to resume, and the
				// game opens the menu.
				File.WriteAllBytes(session, new byte[] { 1, 2, 3 });
				File.WriteAllBytes(Path.Combine(game.Data, "Hive", "session_old.dat"), new byte[] { 1, 2, 3 });
				string menu = game.Play("wait 3", "screen");
				Assert.Contains("[Campaign]", menu);
			}
		}
	}

	// The Back key goes to what is on top: the open quest panel closes before the game asks to leave.
	[Collection("InProcess")]
	public class LeaveRulesTests
	{
		[Fact]
		public void BackClosesTheQuestPanelFirstThenAsksToLeave()
		{
			InProcessGame.Boot();
			Alpha.Player.Instance.SkipTutorial();
			InProcessGame.Frames(5f);
			QuestControl.Instance.Hide(false); // the panel opens in this game, over its screen
			MMGeneralPage.StartGame();
			InProcessGame.Frames(4f);
			// Up to five Escape presses close any dialog still shown over the game, seen by the
			// dialogs pool's camera being active; the bound keeps the loop finite if a dialog
			// stays open.
			for (int i = 0; i < 5 && Alpha.SceneController.Instance.DialogsPool.Camera.activeSelf; i++)
			{
				UnityEngine.Engine.PressKey(UnityEngine.KeyCode.Escape);
				InProcessGame.Frames(2f);
			}
			InProcessGame.Tap("QuestButton");
			InProcessGame.Frames(2f);
			Assert.True(QuestControl.Instance.ContentVisible);

			// The first press closes only the quest panel.
			UnityEngine.Engine.PressKey(UnityEngine.KeyCode.Escape);
			InProcessGame.Frames(2f);
			Assert.False(QuestControl.Instance.ContentVisible);
			Assert.DoesNotContain("Leave the game?", InProcessGame.Screen());

			// With the panel closed, the next press asks to leave; No keeps the game in the
			// audience.
			UnityEngine.Engine.PressKey(UnityEngine.KeyCode.Escape);
			InProcessGame.Frames(2f);
			Assert.Contains("Leave the game?", InProcessGame.Screen());
			InProcessGame.Tap("No");
			InProcessGame.Frames(2f);
			Assert.DoesNotContain("Leave the game?", InProcessGame.Screen());
			Assert.Equal(GameSession.States.Audience, GameSession.Current.State);
		}
	}
}
