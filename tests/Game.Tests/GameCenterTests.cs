/*
 * Checks that achievement and leaderboard values are kept and only rise. The first class plays the
 * game twice through a host process that shares one save folder, and reads the saved player data
 * after each run. The second class works directly on the GameCenter objects of the game booted in
 * this process.
 */
using System.IO;
using Hive.GameCenter;
using Hive.XmlDataFactory;
using Xunit;

namespace Game.Tests
{
	public class GameCenterTests
	{
		// Two sessions with the same save folder: the registered achievement and the leaderboard start from what the first one saved.
		[Fact]
		public void AchievementsAndLeaderboardKeepTheirValuesThroughARestart()
		{
			using (HostSession game = new HostSession())
			{
				// The two "tap NoButton" steps in this first reign give the SayNo count of 2
				// checked below. Leaving through the menu must end on a screen that reads
				// Overthrown.
				string first = game.Play("wait 2", "tap Campaign", "wait 6", "tap Police", "wait 3", "tap NoButton", "wait 5", "tap ContinueButton", "wait 3",
					"tap People", "wait 8", "tap ConsulButton", "wait 4", "tap NoButton", "wait 5", "tap ContinueButton", "wait 3",
					"tap CloseButton", "wait 2", "tap MenuButton", "wait 2", "tap Yes", "wait 3", "screen");
				Assert.Contains("Overthrown", first);
				DataTree saved = Saved(game);
				// Only a lower bound is asserted here; the exact count is then carried as the best
				// score that the second run must still show.
				long best = saved.GetInt64("Leaderboards.Turns", 0);
				Assert.True(best >= 2, "turns " + best);
				Assert.Equal(2, saved.GetInt32("Achievement.SayNo", 0));

				// A shorter second reign: the best score stays, the "no" count goes on.
				string second = game.Play("wait 2", "tap AgainButton", "wait 3", "tap CloseButton", "wait 2", "tap Police", "wait 3", "tap NoButton", "wait 5",
					"tap MenuButton", "wait 2", "tap Yes", "wait 3", "screen");
				Assert.Contains("Best: " + best, second);
				Assert.DoesNotContain("Exception", game.Errors);
				saved = Saved(game);
				Assert.Equal(best, saved.GetInt64("Leaderboards.Turns", 0));
				Assert.Equal(3, saved.GetInt32("Achievement.SayNo", 0));
			}
		}

		/// <summary>
		/// Reads the save file the host wrote, player.dat under the session's Hive folder, into a
		/// fresh DataTree. File.OpenRead throws if no session has saved yet.
		/// </summary>
		private static DataTree Saved(HostSession game)
		{
			DataTree saved = new DataTree();
			using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(game.Data, "Hive", "player.dat"))))
			{
				saved.Deserialize(reader);
			}
			return saved;
		}
	}

	// The booted game's GameCenter: values only rise, and a synchronisation without a signed-in Google Play player leaves them local.
	[Collection("InProcess")]
	public class GameCenterValueTests
	{
		[Fact]
		public void ValuesOnlyRiseAndStayLocalWithoutASignedInPlayer()
		{
			InProcessGame.Boot();
			GcAchievement castro = GameCenter.Achievements.Find(Achievements.GetAchievementId("Castro"));
			GcLeaderboard turns = GameCenter.Leaderboards.Find(Leaderboards.Turns);
			castro.Reset();
			turns.Reset();

			// The asserts below expect the score to follow the value, 400 for 2 and 800 for 4.
			// Lower values and scores are ignored, and a value of 9 is clamped to 5.
			castro.Value = 2;
			Assert.Equal(400, castro.Score);
			castro.Score = 300;
			castro.Value = 1;
			Assert.Equal(2, castro.Value);
			castro.Progress = 0.8f;
			Assert.Equal(4, castro.Value);
			Assert.Equal(800, castro.Score);
			Assert.False(castro.Gained);
			castro.Value = 9;
			Assert.Equal(5, castro.Value);
			Assert.True(castro.Gained);
			Assert.Equal(5, Alpha.Player.Instance.DataRoot.GetInt32("Achievement.Castro", 0));
			GcAchievement traitor = GameCenter.Achievements.Find(Achievements.GetAchievementId("Traitor"));
			traitor.Reset();
			traitor.Score = 500;
			traitor.Value = 1;
			Assert.True(traitor.Gained);

			Assert.True(GameCenter.Leaderboards.SetScore(Leaderboards.Turns, 12));
			// The lower score is not taken: 12 stays, both in memory and in the player's data.
			GameCenter.Leaderboards.SetScore(Leaderboards.Turns, 7);
			Assert.Equal(12, turns.Score);
			Assert.Equal(12, Alpha.Player.Instance.DataRoot.GetInt64("Leaderboards.Turns", 0));
			Assert.False(GameCenter.Leaderboards.SetScore("unknown", 1));

			bool answered = false;
			// With no signed-in player the callback must not run within 12 s of frames. Remote
			// scores stay at -1 and the local values stay unchanged.
			GameCenter.Synchronize((sender, args) => answered = true);
			InProcessGame.Frames(12f);
			Assert.False(answered);
			Assert.False(GameCenter.Authenticated);
			Assert.Equal(-1, castro.RemoteScore);
			Assert.Equal(-1, turns.RemoteScore);
			Assert.False(castro.Synchronized || turns.Synchronized);
			Assert.Equal(1000, castro.Score);
			Assert.Equal(12, turns.Score);
		}
	}
}
