/*
 * Plays disorders, disasters, popular passion and game over in the in-process game: a saved
 * GameSession's fields are set, the session is resumed into the Gameplay scene, and buttons are
 * tapped, frames stepped and screen text read. Help's private static _random is replaced by
 * reflection: a seeded System.Random sets the order of draws, FixedRandom pins each draw, and
 * Dispose writes null back. Some tests call Gameplay's UpdateDisorders, CheckDisorders and
 * CheckRandomEvents directly instead of going through screens. GameSession.Current,
 * Player.Instance and Gameplay.Instance are shared statics, and the InProcess collection keeps
 * these tests from running in parallel with the other in-process ones.
 */
using System;
using System.Linq;
using System.Reflection;
using Alpha;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Jobs 11-14 (disorders, disasters, popular passion, game over) and the rules they rest on.
	[Collection("InProcess")]
	public class EventTests : IDisposable
	{
		// Help.Random giving the same draw every time, so that a roll lands where the test wants it.
		private sealed class FixedRandom : System.Random
		{
			private readonly double _draw;

			public FixedRandom(double draw)
			{
				_draw = draw;
			}

			public override double NextDouble()
			{
				return _draw;
			}

			/// <summary>
			/// Next(max) always gives 0 and Next(min, max) always gives min, so every pick by index
			/// takes the first.
			/// </summary>
			public override int Next(int maxValue)
			{
				return 0;
			}

			public override int Next(int minValue, int maxValue)
			{
				return minValue;
			}
		}

		private static void SetRandom(System.Random random)
		{
			InProcessGame.Boot(); // booted first: the start's own draws (the day's quests) never take a fixed draw
			// Help's generator is a private static field, reached only by reflection.
			typeof(Help).GetField("_random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, random);
		}

		public void Dispose()
		{
			SetRandom(null);
		}

		// A game saved in the given state, resumed as the gameplay scene resumes a saved game; open dialogs are closed first.
		private static GameSession Resume(GameSession.States state, Action<GameSession> set)
		{
			InProcessGame.Boot();
			InProcessGame.Frames(12);
			// Up to five open dialogs are closed, trying Close, then No, then Yes, with three
			// frames after each tap.
			for (int i = 0; i < 5 && UnityEngine.Object.FindObjectsOfType<Dialog>().Length > 0; i++)
			{
				string screen = InProcessGame.Screen();
				string button = screen.Contains("[CloseButton]") ? "CloseButton" : screen.Contains("[NoButton]") ? "NoButton" : screen.Contains("[YesButton]") ? "YesButton" : null;
				if (button != null)
				{
					InProcessGame.Tap(button);
				}
				InProcessGame.Frames(3);
			}
			Player.Instance.SkipTutorial();
			// The new session becomes Current before set runs, so the lambda edits the very
			// session the Gameplay scene then resumes.
			GameSession session = new GameSession();
			session.State = state;
			GameSession.Current = session;
			set(session);
			SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
			// Four frames let the scene switch finish before the test reads the screen.
			InProcessGame.Frames(4);
			return session;
		}

		[Fact]
		public void PlotQuestionJailsTheFactionAndHiredSecurityStopsTheAttempt()
		{
			SetRandom(new System.Random(1));
			GameSession game = Resume(GameSession.States.Splash, g =>
			{
				g.Factions.People.Reputation = 2;
				// A plot whose turns have run out, with People at reputation 2, brings up the plot
				// question.
				g.Factions.People.ActiveDisorder = new Disorder(Disorder.Types.Plot) { TurnsLeft = 0 };
			});
			Assert.Contains(LangLibrary.GetText("Q.People.Plot"), InProcessGame.Screen());
			InProcessGame.Tap("YesButton");
			InProcessGame.Frames(4);
			Faction people = game.Factions.People;
			// Yes jails the faction: the asserts expect 4 jailed, reputation 5, no disorder and a
			// jailing count of 1.
			Assert.True(people.Jailed == 4 && people.Reputation == 5 && people.ActiveDisorder == null && people.JailedCounter == 1);
			Assert.Contains(LangLibrary.GetText("Game.Next"), InProcessGame.Screen());

			int killed = Player.Instance.SecurityKilled;
			// A police attempt met by bought security: no revolution screen, the audience goes on
			// at turn 2, security is used up, one more guard counts as killed, and the police's
			// disorder turns into a plot.
			game = Resume(GameSession.States.Splash, g =>
			{
				g.SecurityBought = true;
				g.Factions.Police.Reputation = 3;
				g.Factions.Police.ActiveDisorder = new Disorder(Disorder.Types.Attempt);
			});
			Assert.DoesNotContain(LangLibrary.GetText("Action.Revolution"), InProcessGame.Screen());
			Assert.Contains(LangLibrary.GetText("Game.Audience"), InProcessGame.Screen());
			Assert.Equal(2, game.Turns);
			Assert.False(game.SecurityBought);
			Assert.Equal(killed + 1, Player.Instance.SecurityKilled);
			Assert.Equal(Disorder.Types.Plot, game.Factions.Police.ActiveDisorder.Type);
		}

		[Fact]
		public void WarAndCataclysmsComeByChanceWithTheirReports()
		{
			// With every draw 0, each chance roll succeeds, so at turn 25 with no safe zone left
			// the war starts.
			SetRandom(new FixedRandom(0));
			GameSession game = Resume(GameSession.States.Splash, g =>
			{
				g.Turns = 25;
				g.Disasters.War.SafeZone = 0;
			});
			Assert.Contains(LangLibrary.GetText("War.Text"), InProcessGame.Screen());
			InProcessGame.Tap("YesButton");
			InProcessGame.Frames(6);
			Assert.True(game.Disasters.War.IsActive);
			Assert.Equal(5, game.Factions.Military.Reputation);
			Assert.Contains(LangLibrary.GetText("Game.Next"), InProcessGame.Screen());

			int victories = Player.Instance.WarsVictored;
			// Military at 10 wins the war on the next Continue, which counts one more victory.
			game.Factions.Military.Reputation = 10;
			InProcessGame.Tap("ContinueButton");
			InProcessGame.Frames(3);
			Assert.Contains(LangLibrary.GetText("War.VictoryTitle"), InProcessGame.Screen());
			Assert.False(game.Disasters.War.IsActive);
			Assert.Equal(victories + 1, Player.Instance.WarsVictored);

			game = Resume(GameSession.States.Splash, g =>
			{
				g.Turns = 15;
				g.Disasters.Cataclysm.SafeZone = 0;
				g.Factions.Riches.Reputation = 14;
				g.OilLastPayment = 14;
				g.OilBuildProgress = 4;
			});
			Assert.Equal(Disaster.SubTypes.Casuality, game.Disasters.Cataclysm.SubType);
			Assert.Contains(LangLibrary.GetText("Cataclysm.Text"), InProcessGame.Screen());
			// The Continue button becomes Normal only once the report's animation is over.
			InProcessGame.Until(() => UnityEngine.Object.FindObjectsOfType<KFullwidthButton>().Any(b => b.name == "ContinueButton" && b.State == KButton.States.Normal), 14);
			// the report goes on once the blown-away gold crosses are gone, and they pay nothing
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<KSprite>(), x => x.name == "X" && x.transform.parent == null);
			Assert.Equal(0, game.Fee);
			InProcessGame.Frames(4);
			Assert.True(game.Disasters.Cataclysm.IsActive);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<Rain>());
			Assert.Equal(10, game.Factions.Riches.Reputation);
			Assert.Equal(-1, game.OilLastPayment); // the derrick is destroyed, its quarters back in their places on the button
			// Each of the oil button's four quarters, named 0 to 3, is expected back within 5
			// units of the button's origin.
			Assert.All(Enumerable.Range(0, 4), i => Assert.True(Gameplay.Instance.OilButton.transform.Find(i.ToString()).localPosition.magnitude < 5));
			Assert.Equal(0, game.OilBuildProgress);
			Assert.Contains(LangLibrary.GetText("Game.Next"), InProcessGame.Screen());

			game = Resume(GameSession.States.Splash, g =>
			{
				g.Turns = 15;
				g.Disasters.Cataclysm.SafeZone = 0;
				g.Disasters.Cataclysm.SubType = Disaster.SubTypes.Plague;
				g.OilLastPayment = 14;
				g.Factions.Riches.Reputation = 11;
			});
			InProcessGame.Frames(14);
			Assert.True(game.Disasters.Cataclysm.IsActive);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<Clouds>());
			Assert.Equal(6, game.Factions.People.Reputation);
			Assert.Equal(0, game.Fee); // the rich lose their gold cross to the plague, and its bonus
			Assert.NotEqual(-1, game.OilLastPayment); // the plague leaves the derrick
			Assert.Contains(LangLibrary.GetText("Game.Next"), InProcessGame.Screen());

			// A later plague turn: its three losses (here all on the police, at 11) come before the gold cross bonus.
			game.Disasters.Cataclysm.TurnsLeft = 3;
			game.Factions.Police.Reputation = 11;
			// A blank report with six zero reputation changes recomputes Fee for this plague turn,
			// and the asserts expect 0.
			new GameObject("Report").AddComponent<ReportControl>().Load(new Answer { Text = "", Mark = "", Reputation = new int[6] });
			Assert.Equal(0, game.Fee);
		}

		[Fact]
		public void PopularPassionAnswerChangesTheFactionsReputation()
		{
			SetRandom(new System.Random(2));
			// Passion 10 on the mafia brings up the passion question: Yes leaves reputation 9 and
			// clears the passion; No, on a fresh game, leaves 5.
			GameSession game = Resume(GameSession.States.Splash, g => g.Factions.Mafia.PopularPassion = 10);
			Assert.Contains(LangLibrary.GetText("Passion.Title"), InProcessGame.Screen());
			InProcessGame.Tap("YesButton");
			InProcessGame.Frames(4);
			Assert.Equal(9, game.Factions.Mafia.Reputation);
			Assert.Equal(0, game.Factions.Mafia.PopularPassion);
			Assert.Contains(LangLibrary.GetText("Game.Next"), InProcessGame.Screen());

			game = Resume(GameSession.States.Splash, g => g.Factions.Mafia.PopularPassion = 10);
			InProcessGame.Tap("NoButton");
			InProcessGame.Frames(4);
			Assert.Equal(5, game.Factions.Mafia.Reputation);
		}

		[Fact]
		public void NoMoneyEndsTheGameOnTheResultScreen()
		{
			SetRandom(new System.Random(3));
			GameSession game = Resume(GameSession.States.Report, g =>
			{
				g.Turns = 30;
				g.Money = 50000;
				// A fee twice the money on hand: continuing past the report opens the money shop
				// dialog first, and closing it ends the game at turn 31.
				g.Fee = -100000;
			});
			InProcessGame.Tap("ContinueButton");
			InProcessGame.Frames(4);
			Assert.Contains(LangLibrary.GetText("IapMoney.Title"), InProcessGame.Screen());
			InProcessGame.Tap("CloseButton");
			InProcessGame.Frames(14);
			string screen = InProcessGame.Screen();
			Assert.Contains(LangLibrary.GetText("Result.Title").ToFirstUpper(), screen);
			// ToFirstUpper is also checked on a single letter.
			Assert.Equal("X", "x".ToFirstUpper());
			Assert.Contains("31", screen);
			Assert.Contains(Help.FormatMoney(game.MoneySpend), screen);
			Assert.Equal(GameSession.States.Result, game.State);
			Assert.True(Player.Instance.MaxTurnsInOneSession >= 31);
			Assert.True(Hive.GameCenter.GameCenter.Leaderboards.Find(Leaderboards.Turns).Score >= 31);

			System.IO.TextWriter console = Console.Out;
			System.IO.StringWriter shared = new System.IO.StringWriter();
			// Console.Out is captured while Facebook is tapped, because the share text is read
			// from what is printed there.
			Console.SetOut(shared);
			InProcessGame.Tap("Facebook");
			InProcessGame.Frames(2);
			Console.SetOut(console);
			Assert.Contains("[Share] text=" + string.Format(LangLibrary.GetNumeral(31, "Share.Result"), 31), shared.ToString());

			// Again starts a new session at turn 1 on the audience screen.
			InProcessGame.Tap("AgainButton");
			InProcessGame.Frames(6);
			Assert.NotSame(game, GameSession.Current);
			Assert.Equal(1, GameSession.Current.Turns);
			Assert.Equal(GameSession.States.Audience, GameSession.Current.State);
		}

		[Fact]
		public void RussianCountsPastAHundredTakeTheirPluralForm()
		{
			InProcessGame.Boot();
			string language = Player.Instance.Language;
			Player.Instance.Language = "ru-RU";
			// Russian plurals: 111 and 211 end in 11 and 114 in 14, so each takes Many; 121 ends
			// in 1 but not 11 and takes One; 122 ends in 2 and takes Few. The language is restored
			// before the assert, so a failure leaves it unchanged.
			string[] forms = Array.ConvertAll(new[] { 111, 114, 121, 122, 211 }, n => LangLibrary.GetNumeral(n, "Share.Result"));
			Player.Instance.Language = language;
			Assert.Equal(Array.ConvertAll(new[] { "Many", "Many", "One", "Few", "Many" }, f => LangLibrary.GetText("Share.Result" + f)), forms);
		}

		[Fact]
		public void DisordersStartCountDownAndEnd()
		{
			GameSession game = Resume(GameSession.States.Audience, g => { });
			Gameplay gameplay = Gameplay.Instance;
			Factions f = game.Factions;
			f.People.Reputation = 3;
			f.People.PopularPassion = 6;
			f.Mafia.Reputation = 0;
			game.Disasters.War.IsActive = true;
			f.Military.Reputation = 2;
			f.Police.Jailed = 1;
			f.Riches.Jailed = 1;
			f.Riches.JailedCounter = 2;

			// The asserts expect: People at 3 with passion 6 gets a 3-turn disorder and loses the
			// passion; Mafia at 0 gets 1 turn; during the war the military gets none; a jailed
			// police faction gets an attempt; the riches, jailed with count 2, get a revolution
			// and the count goes back to 0.
			gameplay.UpdateDisorders();
			Assert.False(gameplay.CheckDisorders());
			Assert.Equal(3, f.People.ActiveDisorder.TurnsLeft);
			Assert.Equal(0, f.People.PopularPassion);
			Assert.Equal(1, f.Mafia.ActiveDisorder.TurnsLeft);
			Assert.Equal(2, game.RedFactionsCount);
			Assert.Null(f.Military.ActiveDisorder);
			Assert.Equal(Disorder.Types.Attempt, f.Police.ActiveDisorder.Type);
			Assert.Equal(Disorder.Types.Revolution, f.Riches.ActiveDisorder.Type);
			Assert.Equal(0, f.Riches.JailedCounter);

			int removed = Player.Instance.PlotsRemoved;
			// Raising the mafia to 4 removes its disorder and counts one more plot removed, while
			// the others count down by one turn.
			f.Mafia.Reputation = 4;
			f.Riches.Reputation = 3;
			gameplay.UpdateDisorders();
			Assert.Equal(2, f.People.ActiveDisorder.TurnsLeft);
			Assert.Null(f.Mafia.ActiveDisorder);
			Assert.Equal(removed + 1, Player.Instance.PlotsRemoved);
			Assert.Equal(2, f.Riches.ActiveDisorder.TurnsLeft);
			f.Riches.Reputation = 4;
			// A People disorder marked as having happened becomes a 3-turn revolution on the next
			// update.
			f.People.ActiveDisorder.DisorderHappend = true;
			gameplay.UpdateDisorders();
			Assert.Null(f.Riches.ActiveDisorder);
			Assert.False(gameplay.CheckDisorders());
			Assert.Equal(Disorder.Types.Revolution, f.People.ActiveDisorder.Type);
			Assert.Equal(3, f.People.ActiveDisorder.TurnsLeft);

			int avoided = Player.Instance.AttempAvoided;
			// The police attempt holds through three more updates and is gone after the fourth,
			// counted as avoided.
			for (int i = 0; i < 4; i++)
			{
				Assert.NotNull(f.Police.ActiveDisorder);
				gameplay.UpdateDisorders();
			}
			Assert.Null(f.Police.ActiveDisorder);
			Assert.Equal(avoided + 1, Player.Instance.AttempAvoided);
			Assert.Null(f.Military.ActiveDisorder);
			game.Disasters.War.IsActive = false;
		}

		[Fact]
		public void DisasterRollsWaitOutTheirSafeZones()
		{
			GameSession game = Resume(GameSession.States.Audience, g => g.Turns = 14);
			Disaster cataclysm = game.Disasters.Cataclysm;
			cataclysm.SafeZone = 1;
			SetRandom(new FixedRandom(0));
			// At turn 14 even a draw of 0 starts nothing and the safe zone stays 1.
			Assert.False(Gameplay.Instance.CheckRandomEvents());
			Assert.Equal(1, cataclysm.SafeZone);

			// At turn 15 the cataclysm's safe zone counts down to 0, and the war's stands at 10.
			game.Turns = 15;
			Assert.False(Gameplay.Instance.CheckRandomEvents());
			Assert.Equal(0, cataclysm.SafeZone);
			Assert.Equal(10, game.Disasters.War.SafeZone);
			// A draw of 0.04 still starts nothing and takes the safe zone to -1; the next check
			// with the same draw starts the cataclysm.
			SetRandom(new FixedRandom(0.04));
			Assert.False(Gameplay.Instance.CheckRandomEvents());
			Assert.Equal(-1, cataclysm.SafeZone);
			Assert.True(Gameplay.Instance.CheckRandomEvents());
			Assert.Equal(GameSession.States.Cataclysm, game.State);
			Assert.Equal(Disaster.SubTypes.Casuality, cataclysm.SubType);
			InProcessGame.Frames(14);

			// With one turn left, a check ends the cataclysm and resets it to 5 turns and a safe
			// zone of 9.
			cataclysm.TurnsLeft = 1;
			Gameplay.Instance.CheckRandomEvents();
			Assert.False(game.Disasters.Cataclysm.IsActive);
			Assert.Equal(5, game.Disasters.Cataclysm.TurnsLeft);
			Assert.Equal(9, game.Disasters.Cataclysm.SafeZone);
		}
	}
}
