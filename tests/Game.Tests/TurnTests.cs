/*
 * Checks a turn from the audience to the next fee in two ways. Host sessions play scripted taps
 * and match the printed screens in order with InOrder. In-process tests start a new game, set
 * state on GameSession, Factions and Player directly, then drive taps and frame steps and read the
 * results back. The helpers chain: NewGame boots and starts a game with the tutorials skipped, Ask
 * taps a faction and returns the question just drawn, AskConsul accepts the consul popup, and
 * Reply taps an answer and waits for the report.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Alpha;
using Hive.GameCenter;
using TouchScript;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Issue 8 jobs 6-10 and 22: a new game, the audience, the consul, the star coin, the report, the adviser bonus; played
	// through the host, and in the booted game where a test sets the state (reputations, consuls, coins, jail, war).
	[Collection("InProcess")]
	public class TurnTests
	{
		// Turn 1 (tutorial): the police, answered "no" (every police "no" is free and costs the police 2 crosses); then Next.
		private static readonly string[] FirstTurn = { "wait 2", "tap Campaign", "wait 12", "tap Police", "wait 15", "screen", "tap NoButton", "wait 20", "screen", "tap ContinueButton", "wait 5", "screen" };

		// Turn 2: the army; its answers wait for the consul tutorial, whose end promises the second-day advisers.
		private static readonly string[] SecondTurn = { "tap Army", "wait 1.5", "tap NoButton", "wait 1", "screen", "tap ConsulButton", "wait 3", "screen", "tap CloseButton", "wait 2", "tap NoButton", "wait 20", "screen" };

		/// <summary>
		/// A new campaign shows money, coins and turn 1, then the six faction buttons in this fixed
		/// order.
		/// </summary>
		[Fact]
		public void CampaignOpensTheAudienceWithMoneyCoinsAndTurns()
		{
			using (HostSession game = new HostSession())
			{
				string output = game.Play("wait 2", "tap Campaign", "wait 4", "screen");
				Assert.Contains("1.500.000\n100\n[Icon]\n1\n", output);
				Assert.Contains("Audience\n[The Rich]\n  The Rich\n[Police]\n  Police\n[People]\n  People\n[Army]\n  Army\n[Rights Defenders]\n  Rights Defenders\n[The Family]\n  The Family\n[RepHint]\n", output);
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void AnswersShowTheirCostTheReportShowsTheChangesAndNextPaysTheFee()
		{
			using (HostSession game = new HostSession())
			{
				string output = game.Play(FirstTurn.Concat(SecondTurn).Concat(new[] { "tap ContinueButton", "wait 5", "screen" }).ToArray());
				// Money is still 1.500.000 at turn 2 because the police "no" was free, and
				// 1.400.000 at turn 3 after the -100.000 fee shown on the second report; the coin
				// count may read 100 or 101.
				InOrder(output,
					@"  Police\n  \[YesButton\]\n    .+ (Cost|Profit): \d+\.000\n  \[NoButton\]\n    .+\n",
					@"\[ContinueButton\]\n  Next\n0\n", @"\[Police: 7 \(1\)\]\n  -2\n",
					@"1\.500\.000\n100\n\[Icon\]\n2\n",
					// the army's answers are locked until the consul is asked: the early "no" changed nothing
					@"\[ConsulButton\]\n  4\n.+\n  Army\n  \[YesButton\]\n",
					// the consul shows the factions each answer helps (+n) and the tutorial promises advisers
					@"\+3\n\[YesButton\]\n  Take\n  23:59:59\n\[CloseButton\]\n", @"\[NoButton\]\n    .+\n    \+\d\n",
					@"\[ContinueButton\]\n  Next\n-100\.000\n",
					@"1\.400\.000\n10[01]\n\[Icon\]\n3\n");
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void SecondDayAdvisersComeOnceADayAfterTheyWerePromised()
		{
			using (HostSession game = new HostSession())
			{
				// Both tutorial turns are played, so the advisers are promised; the restart right
				// after offers no bonus yet.
				game.Play(FirstTurn.Concat(SecondTurn).ToArray());
				Assert.DoesNotContain("Vip daily bonus", game.Play("wait 3", "screen"));
				// A day goes by: the promise's time in the saved player moves a day and a minute back.
				string player = Path.Combine(game.Data, "Hive", "player.dat");
				byte[] data = File.ReadAllBytes(player);
				// The saved time follows its key name as one length byte and then the tick count
				// in ASCII digits; IndexOf finds the first occurrence of the key.
				int at = IndexOf(data, Encoding.ASCII.GetBytes("Player.AdvicesBonusTime")) + "Player.AdvicesBonusTime".Length;
				string ticks = Encoding.ASCII.GetString(data, at + 1, data[at]);
				// A day and a minute less, so that a full day has passed since the promise.
				string earlier = (long.Parse(ticks) - TimeSpan.FromDays(1).Ticks - TimeSpan.FromMinutes(1).Ticks).ToString();
				// The new number must have the same digit count, so it fits in place and the
				// length byte stays right.
				Assert.Equal(ticks.Length, earlier.Length);
				Encoding.ASCII.GetBytes(earlier).CopyTo(data, at + 1);
				File.WriteAllBytes(player, data);

				// The restart shows the bonus; accepting it, continuing and asking People shows
				// the consul count raised.
				string output = game.Play("wait 3", "screen", "tap YesButton", "wait 3", "tap ContinueButton", "wait 5", "tap People", "wait 4", "screen");
				Assert.Contains("Vip daily bonus\n+3\n[YesButton]\n  OK\n", output);
				Assert.Contains("[ConsulButton]\n  6\n", output);
				// A second restart on the same day gives no second bonus.
				Assert.DoesNotContain("Vip daily bonus", game.Play("wait 3", "screen"));
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void HintButtonPreviewsReputationsAndAnAnswerChangesFeeReputationsStatisticsAndAchievements()
		{
			NewGame();
			Factions factions = GameSession.Current.Factions;
			factions.People.Reputation = 4;
			GameSession.Current.Disasters.War.IsActive = true; // the army shows ten weapons, as many of them solid as its reputation
			factions.Military.Reputation = 5;
			// Holding RepHint down replaces each faction's label with its reputation marks;
			// releasing it brings the labels back.
			Assert.True(TouchManager.Press(Program.Touchable("RepHint")));
			InProcessGame.Frames(1.5f);
			foreach (FactionButton button in UnityEngine.Object.FindObjectsOfType<FactionButton>())
			{
				KSprite[] marks = button.transform.Find("RepRoot").GetComponentsInChildren<KSprite>();
				// At war the army shows ten marks, every other faction one mark per reputation
				// point; solid marks have alpha 1.
				Assert.Equal(button.Faction == factions.Military ? 10 : button.Faction.Reputation, marks.Length);
				Assert.Equal(button.Faction.Reputation, marks.Count(m => m.Color.a == 1f));
				Assert.False(button.Label.gameObject.activeSelf);
			}
			Assert.True(TouchManager.Release(Program.Touchable("RepHint")));
			InProcessGame.Frames(1.5f);
			GameSession.Current.Disasters.War.IsActive = false;
			Assert.All(UnityEngine.Object.FindObjectsOfType<FactionButton>(), b => Assert.True(b.Label.gameObject.activeSelf));

			int yes = Player.Instance.YesAnswers;
			int thinker = Progress("Thinker");
			int forThePolice = Progress("ForThePolice");
			Question question = Ask("Police");
			Assert.Contains(LangLibrary.GetText(question.Positive.Text), InProcessGame.Screen());
			int[] before = Enumerable.Range(0, 6).Select(i => factions[i].Reputation).ToArray();
			Reply(true);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<ReportControl>());
			// The fee for the turn is the chosen answer's cost, negated.
			Assert.Equal(-question.Positive.Cost, GameSession.Current.Fee);
			// Each reputation is the old one plus the answer's change, floored at 0: 1 with -3
			// gives 0.
			Assert.Equal(before.Select((r, i) => Math.Max(0, r + question.Positive.Reputation[i])), Enumerable.Range(0, 6).Select(i => factions[i].Reputation));
			Assert.Equal(yes + 1, Player.Instance.YesAnswers);
			Assert.Equal(thinker + 1, Progress("Thinker"));
			Assert.Equal(forThePolice + 1, Progress("ForThePolice"));
		}

		[Fact]
		public void ConsulShowsTheHelpedFactionsSpendsOneClearsPenaltiesOfThisAnswerOnlyAndIsBoughtWithCoins()
		{
			NewGame();
			Factions factions = GameSession.Current.Factions;
			Player.Instance.Consul = 2;
			Question question = Ask("Army");
			// Copied before the consul is asked, so the later assert can show that the question's
			// own penalties were left unchanged.
			int[] penalties = (int[])question.Negative.Reputation.Clone();
			Assert.Contains(penalties, r => r < 0);
			int[] before = Enumerable.Range(0, 6).Select(i => factions[i].Reputation).ToArray();
			AskConsul();
			Assert.Equal(1, Player.Instance.Consul);
			QuestionControl control = (QuestionControl)Gameplay.Instance.RootControl;
			// The consul's hint on each answer lists the indexes of the factions that the answer
			// raises.
			Assert.Equal(Helped(question.Positive), Hinted(control, "YesButton"));
			Assert.Equal(Helped(question.Negative), Hinted(control, "NoButton"));
			Reply(false);
			// After the consul, "no" applies only its non-negative changes: its penalties are
			// dropped for this answer.
			Assert.Equal(before.Select((r, i) => r + Math.Max(0, penalties[i])), Enumerable.Range(0, 6).Select(i => factions[i].Reputation));
			Assert.Equal(penalties, question.Negative.Reputation);

			// None left: ten consuls cost 100 coins, and the bought consul is asked at once.
			Player.Instance.Consul = 0;
			// 150 coins cover the 100-coin price of ten consuls; one is used at once, leaving 9,
			// and 50 coins remain.
			Player.Instance.StarCoins = 150;
			InProcessGame.Tap("ContinueButton");
			InProcessGame.Frames(5);
			Ask("People");
			InProcessGame.Tap("ConsulButton");
			InProcessGame.Frames(1.5f);
			Tap(Program.Touchable("BuyButton"));
			InProcessGame.Frames(3);
			Assert.Equal(50, Player.Instance.StarCoins);
			Tap(UnityEngine.Object.FindObjectOfType<PopupDialog>().YesButton.gameObject);
			InProcessGame.Frames(2);
			Assert.Equal(9, Player.Instance.Consul);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<ReputationHint>());

			// Too few coins: the black market opens and nothing is bought.
			InProcessGame.Tap("NoButton");
			InProcessGame.Frames(6);
			Player.Instance.Consul = 0;
			InProcessGame.Tap("ContinueButton");
			InProcessGame.Frames(5);
			Ask("Police");
			// 99 coins are one short of the price, so the market opens and nothing changes.
			Player.Instance.StarCoins = 99;
			InProcessGame.Tap("ConsulButton");
			InProcessGame.Frames(1.5f);
			Tap(Program.Touchable("BuyButton"));
			InProcessGame.Frames(1.5f);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<BlackMarketDialog>());
			Assert.Equal(99, Player.Instance.StarCoins);
			Assert.Equal(0, Player.Instance.Consul);
		}

		[Fact]
		public void TheStarCoinIsCollectedOnlyFromTheAnswerItSitsOn()
		{
			NewGame();
			Player.Instance.Consul = 5;
			foreach (string faction in new[] { "Police", "People" })
			{
				Ask(faction);
				AskConsul();
				Transform control = ((QuestionControl)Gameplay.Instance.RootControl).transform;
				// Exactly one Star sprite sits on one answer; its parent is that answer's button.
				Transform star = control.GetComponentsInChildren<KSprite>().Single(s => s.name == "Star").transform;
				bool onStar = faction == "Police";
				int coins = Player.Instance.StarCoins;
				// For Police the starred answer is tapped, for People the other one.
				Tap((onStar ? star.parent : control.Find(star.parent.name == "YesButton" ? "NoButton" : "YesButton")).gameObject);
				InProcessGame.Frames(6);
				Assert.Equal(coins + (onStar ? 1 : 0), Player.Instance.StarCoins);
				Assert.Contains("\n" + Player.Instance.StarCoins + "\n[Icon]\n", InProcessGame.Screen());
				InProcessGame.Tap("ContinueButton");
				InProcessGame.Frames(5);
			}
			// Only the starred answer paid, so one coin was collected over the two turns.
			Assert.Equal(1, GameSession.Current.GemsCollected);

			// Quitting on the question pays the star it shows; the resumed question shows it no more.
			Ask("Army");
			InProcessGame.CloseAchievements();
			AskConsul();
			bool onYes = ((QuestionControl)Gameplay.Instance.RootControl).GetComponentsInChildren<KSprite>().Single(s => s.name == "Star").transform.parent.name == "YesButton";
			int before = Player.Instance.StarCoins;
			// Saving and loading while on the question is how quitting and resuming look; the load
			// pays the shown star and removes it.
			GameSession.Current.Save();
			GameSession.Current.Load();
			InProcessGame.Frames(4);
			Assert.Equal(before + 1, Player.Instance.StarCoins);
			Assert.DoesNotContain(((QuestionControl)Gameplay.Instance.RootControl).GetComponentsInChildren<KSprite>(), s => s.name == "Star");
			Reply(onYes);
			// Answering after the resume pays no second coin.
			Assert.Equal(before + 1, Player.Instance.StarCoins);
		}

		[Fact]
		public void ReputationsStayInBoundsAndTheReportAddsGoldCrossBonusJailAndWarCostsToTheFeePaidNextTurn()
		{
			NewGame();
			GameSession session = GameSession.Current;
			Factions factions = session.Factions;
			factions.People.Reputation = -3;
			// The setter keeps reputations in range: -3 reads back as 0 and 25 as 20.
			Assert.Equal(0, factions.People.Reputation);
			factions.People.Reputation = 25;
			Assert.Equal(20, factions.People.Reputation);
			factions.Riches.Jailed = 2;
			factions.Riches.Reputation = 9;
			// With two of the rich jailed, 9 reads back as 7; at war the army tops out at 10.
			Assert.Equal(7, factions.Riches.Reputation);
			session.Disasters.War.IsActive = true;
			factions.Military.Reputation = 15;
			Assert.Equal(10, factions.Military.Reputation);

			factions.People.Reputation = 7;
			factions.Police.Reputation = 10;
			factions.Military.Reputation = 9;
			factions.Mafia.Reputation = 9;
			int policeGold = Player.Instance.GetGoldCount(factions.Police);
			int mafiaGold = Player.Instance.GetGoldCount(factions.Mafia);
			// A delay of 1 with two new gold factions would show the rating dialog, which the
			// rated flag keeps away.
			session.RateItDelay = 1;
			Player.Instance.IsApplicationRated = true;
			ReportControl report = new GameObject("Report").AddComponent<ReportControl>();
			report.transform.parent = Gameplay.Instance.transform;
			// The answer's changes, one per faction index, are applied by the report.
			report.Load(new Answer { Text = "", Mark = "", Reputation = new[] { 3, 2, 0, 0, 0, 2 } }, false);
			InProcessGame.Frames(6);
			Assert.Null(UnityEngine.Object.FindObjectOfType<RateItDialog>()); // two gold factions, but the game is rated already
			Player.Instance.IsApplicationRated = false;
			Assert.Equal(new[] { 13, 10, 7, 7, 7, 11 }, Enumerable.Range(0, 6).Select(i => factions[i].Reputation));
			Assert.Equal(policeGold + 3, Player.Instance.GetGoldCount(factions.Police));
			Assert.Equal(mafiaGold + 1, Player.Instance.GetGoldCount(factions.Mafia));
			// war -200.000, gold crosses 3 x 20.000 (police) and 1 x 20.000 (family), the jailed rich -30.000
			Assert.Equal(-150000, session.Fee);
			Assert.Contains("\n-150.000\n", InProcessGame.Screen());

			InProcessGame.Tap("ContinueButton");
			InProcessGame.Frames(5);
			// Next pays the fee: 1.500.000 - 150.000 = 1.350.000; the next turn's fee starts again
			// at -100.000.
			Assert.Equal(1350000, session.Money);
			Assert.Equal(2, session.Turns);
			Assert.Equal(-100000, session.Fee);
		}

		[Fact]
		public void TooPowerfulAFactionBlowsUpItsOwnRowAndTheTurnsAreKeptForTheLeaderboard()
		{
			NewGame();
			Ask("People");
			Reply(false);
			GameSession.Current.Factions.Police.Reputation = 20;
			// Five turns more than the leaderboard's best, so the ended game must record the new
			// count.
			GameSession.Current.Turns = (int)GameCenter.Leaderboards.Find(Leaderboards.Turns).Score + 5;
			InProcessGame.Tap("ContinueButton");
			InProcessGame.Frames(3);
			FactionReport[] rows = UnityEngine.Object.FindObjectsOfType<FactionReport>();
			Assert.Equal(6, rows.Length);
			FactionReport police = rows.Single(r => r.name.StartsWith("Police", StringComparison.Ordinal));
			// The police row is in front of all the others (smaller z).
			Assert.All(rows.Where(r => r != police), r => Assert.True(police.transform.position.z < r.transform.position.z, r.name));
			InProcessGame.Frames(4);
			// Tapping the message ends the game and stores the turns in the player's leaderboard
			// data.
			InProcessGame.Tap("Message");
			InProcessGame.Frames(4);
			Assert.Equal(GameSession.Current.Turns, Player.Instance.DataRoot.GetInt64("Leaderboards.Turns", 0));
		}

		[Fact]
		public void EveryRemainingQuestionCanBeAsked()
		{
			NewGame();
			Faction police = GameSession.Current.Factions.Police;
			// The picker is private and static, so it is called through reflection with the
			// faction as its only argument.
			System.Reflection.MethodInfo pick = typeof(QuestionControl).GetMethod("GetFactionQuestion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			System.Collections.Generic.HashSet<int> asked = new System.Collections.Generic.HashSet<int>();
			for (int i = 0; i < 40; i++)
			{
				GameSession.Current.RemovedQuestions.Clear();
				police.Questions.Clear();
				police.Questions.RemoveRange(0, police.Questions.Count - 2);
				asked.Add(((Question)pick.Invoke(null, new object[] { police })).Id);
			}
			// Forty picks must reach both remaining questions.
			Assert.Equal(2, asked.Count);
		}

		// A new game with the tutorials done and no dialog left by another test.
		private static void NewGame()
		{
			InProcessGame.Boot();
			UnityEngine.Object.Destroy(SceneController.Instance.DialogsPool.Camera);
			SceneController.Instance.DialogsPool = new DialogsPool();
			Player.Instance.SkipTutorial();
			MMGeneralPage.StartGame();
			InProcessGame.Frames(5);
		}

		// Receives the faction and answers the question that it asks.
		private static Question Ask(string faction)
		{
			InProcessGame.Tap(faction);
			InProcessGame.Frames(4);
			// The question just asked is the last id added to RemovedQuestions.
			return DataBase.Instance.Questions.Single(q => q.Id == GameSession.Current.RemovedQuestions.Last());
		}

		private static void Reply(bool yes)
		{
			Tap(((QuestionControl)Gameplay.Instance.RootControl).transform.Find(yes ? "YesButton" : "NoButton").gameObject);
			InProcessGame.Frames(6);
		}

		private static void AskConsul()
		{
			InProcessGame.Tap("ConsulButton");
			InProcessGame.Frames(1.5f);
			PopupDialog dialog = UnityEngine.Object.FindObjectOfType<PopupDialog>();
			// The Yes text shows that the popup offers to use a consul, not to buy one.
			Assert.Equal(LangLibrary.GetText("Message.Yes"), dialog.YesButton.Text);
			Tap(dialog.YesButton.gameObject);
			InProcessGame.Frames(2);
		}

		private static int[] Helped(Answer answer)
		{
			return Enumerable.Range(0, 6).Where(i => answer.Reputation[i] > 0).ToArray();
		}

		private static int[] Hinted(QuestionControl control, string button)
		{
			Transform hint = control.transform.Find(button).Find("ConsulHint");
			// The hint's children are named by faction index; sorting them makes the list
			// comparable with Helped.
			return Enumerable.Range(0, hint.childCount).Select(i => int.Parse(hint.GetChild(i).name)).OrderBy(i => i).ToArray();
		}

		private static int Progress(string name)
		{
			return ((Achievement)GameCenter.Achievements.Find(Achievements.GetAchievementId(name))).Value;
		}

		private static void Tap(GameObject target)
		{
			Assert.True(TouchManager.Tap(target), target.name + "\n" + InProcessGame.Screen());
			// One frame at 30 frames a second, so the tap is handled before the caller's own wait.
			InProcessGame.Frames(1f / 30f);
		}

		// Each pattern matches after the one before it.
		private static void InOrder(string output, params string[] patterns)
		{
			int at = 0;
			foreach (string pattern in patterns)
			{
				// Carriage returns are removed so that patterns written with "\n" also match
				// Windows line endings; each search starts where the last match ended.
				System.Text.RegularExpressions.Match match = new System.Text.RegularExpressions.Regex(pattern).Match(output.Replace("\r", ""), at);
				Assert.True(match.Success, "not found after " + at + ": " + pattern + "\n" + output);
				at = match.Index + match.Length;
			}
		}

		private static int IndexOf(byte[] data, byte[] key)
		{
			// Compares the key at each position in turn and returns the first match, or -1 when
			// the key is absent.
			for (int i = 0; i + key.Length <= data.Length; i++)
			{
				if (data.Skip(i).Take(key.Length).SequenceEqual(key))
				{
					return i;
				}
			}
			return -1;
		}
	}
}
