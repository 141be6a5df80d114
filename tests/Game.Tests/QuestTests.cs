/*
 * Tests the tutorial and the daily quests. One class plays the first game through a host process
 * twice, to see the tutorial shown only once. The other class sets quest manager and player state
 * directly on the game booted in this process, runs frames, and checks the screen text, coin
 * balance and quest progress. Those in-process tests share one game, so each first resets what it
 * relies on: tutorial state, the quest date and the three quest slots.
 */
using System;
using System.Linq;
using Alpha;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The first game's tutorial (issue 8 job 20), played through the host.
	public class TutorialTests
	{
		[Fact]
		public void FirstGameWalksThroughTheTutorialOnce()
		{
			using (HostSession game = new HostSession())
			{
				// The first run must show the tutorial texts and a Continue button after the
				// audience is answered.
				string first = game.Play("wait 2", "tap Campaign", "wait 1.5", "screen", "wait 2.5", "screen", "wait 2", "tap People", "wait 1.2", "screen",
					"wait 3", "tap NoButton", "wait 1.5", "screen");
				Assert.Contains("Welcome, Mr President!", first);
				Assert.Contains("Each turn, receive one faction in audience.", first);
				Assert.Contains("Every decision pleases some factions and angers others.", first);
				Assert.Contains("[ContinueButton]", first);
				// The second process reuses the same save folder, so the finished tutorial is
				// stored. Restarting from the result screen must bring back no tutorial text and
				// no Tutor element.
				string again = game.Play("wait 3", "tap ContinueButton", "wait 3", "tap MenuButton", "wait 2", "tap Yes", "wait 4", "tap AgainButton", "wait 6", "screen");
				Assert.Contains("game_result action=restart", again);
				Assert.Contains("Audience", again);
				Assert.DoesNotContain("Welcome, Mr President!", again);
				Assert.DoesNotContain("Each turn, receive one faction in audience.", again);
				Assert.DoesNotContain("[Tutor]", again);
			}
		}
	}

	// Daily quests (job 19) and the rules under them and the tutorial, on the game booted in this process.
	[Collection("InProcess")]
	public class QuestRulesTests
	{
		[Fact]
		public void QuestPanelShowsThreeQuestsAndACompletedQuestPaysItsCoins()
		{
			InProcessGame.Boot();
			Player player = Player.Instance;
			player.SkipTutorial();
			player.ZenrariaInstagramm = false;
			InProcessGame.Frames(6f); // what another test left in the panel settles
			// Touch is switched on, and the panel is tapped open only when it is not already
			// visible.
			SceneController.Instance.TouchEnabled = true;
			if (!QuestControl.Instance.ContentVisible)
			{
				InProcessGame.Tap("QuestButton");
			}
			// New quests at any hour: none held and the hour not checked, as on a player's first start (the Commander's first).
			QuestManager quests = QuestManager.Instance;
			// Cycle 0, today's date, empty slots and a last-checked hour of -1 make the manager
			// deal new quests on its next check. The hour field is private, so it is set by
			// reflection.
			player.QuestsCycle = 0;
			quests.Date = DateTime.Now.Date;
			quests.Quests[0] = quests.Quests[1] = quests.Quests[2] = null;
			typeof(QuestManager).GetField("_lastCheckedHour", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(quests, -1);
			// Waits up to 10 s for an active panel item that shows the quest in the first slot.
			InProcessGame.Until(() => QuestControl.Instance.GetComponentsInChildren<QuestControlItem>().Any(i => i.gameObject.activeInHierarchy && i.Quest != null && i.Quest == quests.Quests[0]), 10f);
			InProcessGame.Frames(2f);
			string screen = InProcessGame.Screen();
			Assert.Contains("QUESTS", screen);
			Assert.Matches(@"\n +\d+:\d\d:\d\d\n", screen);
			Assert.Matches(@"\[Back\]\n +Get\n +Follow the Commander\n +5\n", screen);
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(screen, @"\n +\d+K* / \d+K*\n").Count);
			int target = quests.Quests[1].TargetValue;
			// A target of 2,000,000,000 is expected to print as 2KKK, one K for each thousand
			// step, and is restored right after.
			quests.Quests[1].TargetValue = 2000000000; // a target past a billion keeps its magnitude
			InProcessGame.Frames(1.1f);
			Assert.Matches(@"\n +\d+K* / 2KKK\n", InProcessGame.Screen());
			quests.Quests[1].TargetValue = target;

			int coins = player.StarCoins;
			// The tap goes to the item's Back child. Console output is captured meanwhile, so the
			// test can count how often the social page is opened.
			QuestControlItem commander = QuestControl.Instance.GetComponentsInChildren<QuestControlItem>().First(i => i.gameObject.activeInHierarchy && i.Quest == quests.Quests[0]);
			System.IO.TextWriter console = Console.Out;
			System.IO.StringWriter printed = new System.IO.StringWriter();
			Console.SetOut(printed);
			Assert.True(TouchScript.TouchManager.Tap(commander.transform.Find("Back").gameObject));
			InProcessGame.Until(() => player.StarCoins == coins + 5, 8f);
			Console.SetOut(console);
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed.ToString(), @"\[Social\] placement=1")); // one tap opens the page once
			Assert.Equal(coins + 5, player.StarCoins);
			Assert.True(quests.Quests[0].Completed);
			Assert.Matches(@"Follow the Commander\n +COMPLETED", InProcessGame.Screen());
		}

		[Fact]
		public void AStarHiddenWithItsAnimationIsShownAtItsSizeWithout()
		{
			InProcessGame.Boot();
			Player.Instance.SkipTutorial();
			QuestControl.Instance.Show(false);
			QuestControlBar bar = QuestControl.Instance.GetComponentsInChildren<QuestControlBar>().Single();
			// Three stars are set without animation, hidden with animation, and after one second
			// set again without animation. Each star body must then be back at unit scale.
			bar.SetStarsCount(3, false);
			bar.SetStarsCount(0);
			InProcessGame.Frames(1);
			bar.SetStarsCount(3, false);
			KSprite[] stars = bar.GetComponentsInChildren<KSprite>().Where(s => s.name == "body").ToArray();
			Assert.Equal(3, stars.Length);
			Assert.All(stars, s => Assert.Equal(Vector3.one, s.Scale));
			// Restores the real star count and hides the panel again for later tests.
			bar.SetStarsCount(QuestManager.Instance.CompletedQuestsCount, false);
			QuestControl.Instance.Hide(false);
		}

		[Fact]
		public void QuestTargetsCountFromTheirStartAndAllThreePayTheBonus()
		{
			InProcessGame.Boot();
			Player player = Player.Instance;
			QuestManager quests = QuestManager.Instance;
			InProcessGame.Frames(0.5f);
			quests.Date = DateTime.Now.Date;
			player.YesAnswers = 7;
			player.NoAnswers = 3;
			GameSession.Current.Turns = 24;
			quests.Quests[0] = new Quest(QuestsLibrary.FindData(18).Value); // ten yes answers, counted from the start
			quests.Quests[1] = new Quest(QuestsLibrary.FindData(14).Value); // 25 turns, counted from the game's start (no preset)
			quests.Quests[2] = new Quest(QuestsLibrary.FindData(19).Value); // ten no answers
			// Preset records each quest's starting point. The next assert expects the yes and no
			// quests at 0 and the turns quest at the 24 turns already played.
			Array.ForEach(quests.Quests, q => q.Preset());
			Assert.Equal(new[] { 0, 24, 0 }, quests.Quests.Select(q => q.CurrentValue));
			Assert.Equal(0, quests.CompletedQuestsCount);

			// 16 - 7 = 9 of ten yes answers, so nothing is completed yet.
			player.YesAnswers = 16;
			quests.CheckQuests();
			Assert.Equal(9, quests.Quests[0].CurrentValue);
			Assert.Equal(0, quests.CompletedQuestsCount);

			int coins = player.StarCoins;
			player.YesAnswers = 17;
			GameSession.Current.Turns = 25;
			// 17 - 7 = 10 yes answers and 25 turns complete two quests, each paying 5 coins.
			quests.CheckQuests();
			Assert.Equal(2, quests.CompletedQuestsCount);
			InProcessGame.Until(() => player.StarCoins == coins + 10, 10f);
			Assert.Equal(coins + 10, player.StarCoins);
			Assert.Contains("COMPLETED", InProcessGame.Screen());

			player.YesAnswers = 0; // a completed quest stays completed
			quests.CheckQuests();
			Assert.True(quests.Quests[0].Completed);
			// The value stays at the target of 10 even though the answer count has fallen to 0.
			Assert.Equal(10, quests.Quests[0].CurrentValue);

			// 13 - 3 = 10 no answers completes the third quest. The 45 coins in all are 5 + 5 + 5
			// plus the bonus of 30.
			player.NoAnswers = 13;
			quests.CheckQuests();
			Assert.Equal(3, quests.CompletedQuestsCount);
			InProcessGame.Until(() => player.StarCoins == coins + 45, 15f);
			Assert.Equal(coins + 45, player.StarCoins); // its 5 coins and the bonus of 30
		}

		[Fact]
		public void NewQuestsComeOnANewDayAfterFourAndAreKeptUntilThen()
		{
			InProcessGame.Boot();
			QuestManager quests = QuestManager.Instance;
			InProcessGame.Frames(0.5f);
			quests.Date = DateTime.Now.Date;
			quests.Quests[0] = new Quest(QuestsLibrary.FindData(17).Value);
			quests.Quests[1] = new Quest(QuestsLibrary.FindData(18).Value);
			quests.Quests[2] = new Quest(QuestsLibrary.FindData(19).Value);
			Array.ForEach(quests.Quests, q => q.Preset());
			quests.Quests[1].Completed = true;
			// Clone copies the slot array, so the later comparisons show whether the quest objects
			// themselves were replaced.
			Quest[] today = (Quest[])quests.Quests.Clone();
			InProcessGame.Frames(0.5f);
			Assert.Equal(today, quests.Quests);

			quests.SaveProgress(); // kept through a restart
			quests.Quests[0] = quests.Quests[1] = quests.Quests[2] = null;
			quests.LoadProgress();
			// Loading must restore the ids, completion flags and date from what was saved.
			Assert.Equal(new[] { 17, 18, 19 }, quests.Quests.Select(q => q.Data.Id));
			Assert.Equal(new[] { false, true, false }, quests.Quests.Select(q => q.Completed));
			Assert.Equal(DateTime.Now.Date, quests.Date);

			int cycle = Player.Instance.QuestsCycle;
			// Moving the date back one day makes the quests stale. Whether they are replaced
			// depends on the real clock being past QUEST1_HOUR, so both outcomes are checked.
			quests.Date = DateTime.Now.Date.AddDays(-1);
			Quest[] yesterday = (Quest[])quests.Quests.Clone();
			InProcessGame.Frames(0.5f);
			if (DateTime.Now.Hour >= QuestManager.QUEST1_HOUR)
			{
				Assert.Equal(DateTime.Now.Date, quests.Date);
				Assert.Equal(cycle + 1, Player.Instance.QuestsCycle);
				Assert.All(quests.Quests, q => Assert.DoesNotContain(q, yesterday));
				Assert.Equal(3, quests.Quests.Select(q => q.Data.Id).Distinct().Count());
				Assert.Equal(0, quests.CompletedQuestsCount);
			}
			else
			{
				Assert.Equal(yesterday, quests.Quests);
			}

			// The time left on the first slot must end at the next QUEST1_HOUR on the hour. Adding
			// one second allows for a span that stops a second short of it.
			DateTime next = DateTime.Now + quests.QuestTimeLeft(0);
			Assert.InRange(quests.QuestTimeLeft(0), TimeSpan.Zero, TimeSpan.FromDays(1));
			Assert.Equal(QuestManager.QUEST1_HOUR, next.AddSeconds(1).Hour);
			Assert.Equal(0, next.AddSeconds(1).Minute);
		}

		[Fact]
		public void TutorialStepsSpeakTheirClipAndPointTheHandOnce()
		{
			InProcessGame.Boot();
			// ResetTutorial brings the main tutorial back, so StartGame opens with its voiced
			// steps on the duck source.
			Player.Instance.ResetTutorial();
			MMGeneralPage.StartGame();
			AudioSource voice = SoundManager.Instance.DuckSource;
			// The clips are awaited in order: the first step, then the sixth with the pointing
			// hand present, then the end of the tutorial.
			InProcessGame.Until(() => voice.clip != null && voice.clip.name == "dictator_tutorial_01", 6f);
			Assert.Equal("dictator_tutorial_01", voice.clip.name);
			Assert.Contains("Welcome, Mr President!", InProcessGame.Screen());
			InProcessGame.Until(() => voice.clip.name == "dictator_tutorial_06", 6f);
			Assert.Equal("dictator_tutorial_06", voice.clip.name);
			Assert.NotNull(TutorialHand.Instance);
			InProcessGame.Until(() => !Player.Instance.MainTutorial, 6f);
			Assert.False(Player.Instance.MainTutorial);

			// With the tutorial finished, a new game must play no clip and show no welcome text.
			voice.clip = null;
			MMGeneralPage.StartGame();
			InProcessGame.Frames(6f);
			Assert.Null(voice.clip);
			Assert.DoesNotContain("Welcome, Mr President!", InProcessGame.Screen());
		}
	}
}
