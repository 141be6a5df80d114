using System;
using System.Linq;
using System.Text.RegularExpressions;
using Alpha;
using Hive.InAppPurchases;
using TouchScript;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Issue 8 jobs 15-18: the oil derrick, the black market, the VIP offer, the free money for a video; played through the
	// host, and in the booted game where a test makes the store pay or readies a video.
	[Collection("InProcess")]
	public class ShopTests
	{
		// Turns 1-2 through the tutorials (police "no", army "no" after the consul): turn 3 brings the oil derrick.
		private static readonly string[] ToTurn3 = { "wait 2", "tap Campaign", "wait 12", "tap Police", "wait 15", "tap NoButton", "wait 20", "tap ContinueButton", "wait 5",
			"tap Army", "wait 4", "tap ConsulButton", "wait 3", "tap CloseButton", "wait 2", "tap NoButton", "wait 20", "tap ContinueButton", "wait 5" };

		// Turn 3 (police "no"): turn 4 opens the coins counter to the market.
		private static readonly string[] Turn3 = { "tap Police", "wait 5", "tap NoButton", "wait 20", "tap ContinueButton", "wait 8" };
		/// <summary>
		/// Turns 1-3 played, so the game stands on turn 4.
		/// </summary>
		private static readonly string[] ToTurn4 = ToTurn3.Concat(Turn3).ToArray();

		[Fact]
		public void OilDerrickIsBoughtWithMoneyAndBuiltOverTurns()
		{
			using (HostSession game = new HostSession())
			{
				// Closing the offer buys nothing; buying with money starts the building.
				string output = game.Play(ToTurn3.Concat(new[] { "screen", "tap OilButton", "wait 2", "screen", "tap CloseButton", "wait 2", "tap OilButton", "wait 2",
					"tap BuyButton", "wait 3", "tap OilButton", "wait 1", "screen", "wait 4", "tap Police", "wait 5", "tap NoButton", "wait 20", "tap ContinueButton", "wait 8",
					"tap OilButton", "wait 1", "screen" }).ToArray());
				// Money goes from 1.400.000 to 900.000 after the 500.000 purchase. The counter
				// reads 3 turns, then 2 a turn later.
				InOrder(output, @"1\.400\.000\n\d+\n\[Icon\]\n3\n",
					@"Oil derrick\n.+\n.+Income: 50\.000\n\[BuyButton\]\n  500\.000\n\[BuyButton\(ForTyrants\)\]\n  100\n  Build now\n",
					@"\[Analytics\] oil_derrick state=exit\n", @"\[Analytics\] oil_derrick state=purchased_money\n",
					@"900\.000\n\d+\n\[Icon\]\n3\n.*\n.*\n\[OilButton\]\n  Ready in 3 turns\n", @"\[OilButton\]\n  Ready in 2 turns\n");
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void BlackMarketListsBundlesAndNoAdsAndTheStoreRefusesToBeCancelled()
		{
			using (HostSession game = new HostSession())
			{
				// Before the market tutorial (turn 4) the coins counter opens nothing.
				string output = game.Play(ToTurn3.Concat(new[] { "tap Icon", "wait 2" }).Concat(Turn3).Concat(new[] { "screen", "tap Icon", "wait 3", "screen", "tap Buy", "wait 4", "screen", "tap Button", "wait 3",
					"tap CloseButton", "wait 3", "screen" }).ToArray());
				// The coins on the turn 4 counter. The last pattern checks the same count after
				// the cancelled purchase.
				string coins = Regex.Match(output, @"\n(\d+)\n\[Icon\]\n4\n").Groups[1].Value;
				InOrder(output, "nothing to touch: Icon\n", @"\[Icon\]\n4\n", @"Black market\n\[CloseButton\]\n100\n\[Buy\]\n  \$1\.99\n250\n50 free\n\[Buy\]\n  \$3\.99\n700\n200 free\n\[Buy\]\n  \$9\.99\n"
					+ @"3500\n1000 free\n\[Buy\]\n  \$49\.99\n8000\n3000 free\n\[Buy\]\n  \$59\.99\nNO ADS\n\+500\.000\n\[Buy\]\n  \$4\.99\n",
					@"\[Button\]\n  OK\nThe purchase was cancelled\.\n", @"\[Analytics\] black_marker 100_gems_purchase=0 ",
					@"\n" + coins + @"\n\[Icon\]\n4\n");
				// After the analytics line the market must be closed.
				Assert.DoesNotContain("Black market", output.Substring(output.LastIndexOf("black_marker")));
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void VipButtonOpensTheSubscriptionOfferAndBuyingEndsUnpaid()
		{
			using (HostSession game = new HostSession())
			{
				// The VIP button comes once the market is known; on the resumed game the quest tutorial ends in the VIP offer first.
				game.Play(ToTurn4.Concat(new[] { "tap Icon", "wait 3", "tap CloseButton", "wait 3" }).ToArray());
				// The first Play left the game. This one resumes it, closes the VIP offer the
				// quest tutorial ends in, and reads the screen half a second after Buy to catch
				// "Please wait".
				string output = game.Play("wait 6", "tap CloseButton", "wait 3", "screen", "tap VipButton", "wait 3", "screen", "tap BuyButton", "wait 0.5", "screen",
					"wait 4", "screen", "tap CloseButton", "wait 3", "screen");
				InOrder(output, @"\[Analytics\] vip_screen_is_used .*result=closed", @"\[VipButton\]\n",
					@"\[Ads\] HideBanner\nVIP\nBecome a VIP dictator\n(.+\n){4}\[BuyButton\]\n  Monthly \$19\.99\n\[BuyButton\]\n  Yearly \$59\.99\n(.+\n){6}\[BuyButton\]\n  3 days free, then \$7\.99 a week\n",
					"Please wait", @"\[BuyButton\]\n  Monthly \$19\.99\n", @"\[Analytics\] vip_screen_is_used .*result=closed", @"\[VipButton\]");
				Assert.DoesNotContain("VIP\n", output.Substring(output.LastIndexOf("vip_screen_is_used")));
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}

		[Fact]
		public void FreeMoneyForAVideoIsOfferedOnlyWhenAVideoIsReady()
		{
			// The audience offers 150.000 for a video only while one is ready; watched, it pays and goes.
			Player.Instance.NoAds = false;
			// No video is ready, so no video offer.
			Audience(5, null);
			Assert.DoesNotContain("VideoAdsButton", InProcessGame.Screen());
			AdHelper.ReadyNextVideo();
			Audience(5, null);
			Assert.Contains("[VideoAdsButton]\n  +150.000", InProcessGame.Screen());
			int money = GameSession.Current.Money;
			InProcessGame.Tap("VideoAdsButton");
			InProcessGame.Frames(3);
			// The money changes only by the video's 150.000.
			Assert.Equal(money + 150000, GameSession.Current.Money);
			Assert.False(AdHelper.HasRewardedVideo);
			Assert.DoesNotContain("VideoAdsButton", InProcessGame.Screen());

			// A few turns later the plane flies by with the same offer; its first tap explains it ("Air drop").
			Player.Instance.ShowedFreeMoneyDialog = false;
			AdHelper.ReadyNextVideo();
			Audience(5, null);
			// Turns are played until the plane appears, at most five.
			for (int turn = 0; turn < 5 && UnityEngine.Object.FindObjectOfType<AdsPlane>() == null; turn++)
			{
				InProcessGame.Tap(turn % 2 == 0 ? "People" : "Army");
				InProcessGame.Frames(4);
				InProcessGame.Tap("NoButton");
				InProcessGame.Frames(6);
				InProcessGame.Tap("ContinueButton");
				InProcessGame.Frames(3);
			}
			money = GameSession.Current.Money;
			// The plane is found by type and tapped directly, not by a name on the screen.
			Assert.True(TouchManager.Tap(UnityEngine.Object.FindObjectOfType<AdsPlane>().gameObject));
			InProcessGame.Frames(2);
			// Achievement popups from these turns are closed before the screen is read.
			InProcessGame.CloseAchievements();
			Assert.Contains("Air drop", InProcessGame.Screen());
			InProcessGame.Tap("YesButton");
			InProcessGame.Frames(3);
			Assert.Equal(money + 150000, GameSession.Current.Money);
			Assert.False(AdHelper.HasRewardedVideo);

			// Out of money: the offer to buy money asks coins, or a video while one is ready.
			Player.Instance.VideoRewardContinue = true;
			// A debt of 100.000 brings up the refill offer, here priced at 50 coins.
			Audience(5, g => g.Money = -100000);
			Assert.Contains("Out of money? Refill the treasury.\n+ 1.000.000\n[BuyButton]\n  50\n", InProcessGame.Screen());
			AdHelper.ReadyNextVideo();
			Audience(5, g => g.Money = -100000);
			Assert.Contains("[BuyButton]\n  Free\n", InProcessGame.Screen());
			InProcessGame.Tap("BuyButton");
			InProcessGame.Frames(3);
			// -100.000 + 1.000.000 = 900.000, paid by the video instead of coins.
			Assert.Equal(900000, GameSession.Current.Money);
			Assert.False(AdHelper.HasRewardedVideo);
		}

		[Fact]
		public void OilDerrickBuildsThenPaysEveryTurnPassedOnceAndCoinsBuildItAtOnce()
		{
			// Too few coins for the instant derrick opens the market instead, and builds nothing.
			GameSession game = Audience(5, g => g.Money = 1000000);
			// 50 coins is below the 100 the instant derrick costs (150 - 100 = 50 below).
			Player.Instance.StarCoins = 50;
			InProcessGame.Tap("OilButton");
			InProcessGame.Frames(2);
			InProcessGame.Tap("BuyButton(ForTyrants)");
			InProcessGame.Frames(2);
			Assert.Contains("Black market", InProcessGame.Screen());
			Assert.Equal(50, Player.Instance.StarCoins);
			// -1 means the derrick has never paid.
			Assert.Equal(-1, game.OilLastPayment);

			// Bought with money on turn 5: one quarter a turn, the fourth makes it ready (turns 6, then 8 which builds two).
			game = Audience(5, g => g.Money = 1000000);
			InProcessGame.Tap("OilButton");
			InProcessGame.Frames(2);
			InProcessGame.Tap("BuyButton");
			InProcessGame.Frames(3);
			// 1.000.000 - 500.000.
			Assert.Equal(500000, game.Money);
			Assert.Equal(1, game.OilBuildProgress);
			int derricks = Player.Instance.OilDerricks;
			Resume(6);
			Assert.Equal(2, game.OilBuildProgress);
			// From turn 6 to 8 two quarters are built, reaching 4 (ready) and one more derrick.
			// The money is unchanged: the turn that finishes it pays nothing.
			Resume(8);
			Assert.Equal(4, game.OilBuildProgress);
			Assert.Equal(derricks + 1, Player.Instance.OilDerricks);
			Assert.Equal(500000, game.Money);

			// Ready: each turn passed since the last payment pays once (50.000, or 100.000 while the rich are gold).
			Resume(10);
			// Turns 9 and 10 passed since it was ready: 2 x 50.000 = 100.000.
			Assert.Equal(600000, game.Money);
			Resume(10);
			// Resuming on the same turn passes no turn and pays nothing.
			Assert.Equal(600000, game.Money);
			game.Factions.Riches.Reputation = 11;
			Resume(11);
			// Reputation 11 makes the rich gold: one turn at 100.000.
			Assert.Equal(700000, game.Money);

			// With coins the derrick is ready at once and pays from the next turn.
			Player.Instance.StarCoins = 150;
			game = Audience(5, g => g.Money = 1000000);
			InProcessGame.Tap("OilButton");
			InProcessGame.Frames(2);
			InProcessGame.Tap("BuyButton(ForTyrants)");
			InProcessGame.Frames(3);
			Assert.Equal(50, Player.Instance.StarCoins);
			Assert.Equal(1000000, game.Money);
			// Progress 4 is ready at once, so turn 6 already pays 50.000.
			Assert.Equal(4, game.OilBuildProgress);
			Resume(6);
			Assert.Equal(1050000, game.Money);
		}

		[Fact]
		public void StoreRefusalReachesTheAlertAndOnlyAPaidPurchaseCredits()
		{
			Player.Instance.NoAds = false;
			GameSession game = Audience(5, g => g.Money = 1000000);
			Player.Instance.StarCoins = 10;
			InProcessGame.Tap("Icon");
			InProcessGame.Frames(3);
			BlackMarketDialog market = UnityEngine.Object.FindObjectOfType<BlackMarketDialog>();
			InAppTokensOffer[] bundles = market.GetComponentsInChildren<InAppTokensOffer>();

			// Unpaid: the store's cancel reaches the game's alert, nothing is credited; OK shows the offers again.
			Buy(bundles.Single(o => o.KeyName == "Coins Bundle 1"));
			Assert.Contains("The purchase was cancelled.", InProcessGame.Screen());
			Assert.Equal(10, Player.Instance.StarCoins);
			InProcessGame.Tap("Button");
			InProcessGame.Frames(3);
			Assert.DoesNotContain("cancelled", InProcessGame.Screen());

			// Paid: the bundle's coins (bonus included) and no alert; No-Ads removes the ads, adds its money and leaves the list.
			InAppPurchases.SucceedNextPurchase();
			Buy(bundles.Single(o => o.KeyName == "Coins Bundle 2"));
			// 10 + 250, the bonus included.
			Assert.Equal(260, Player.Instance.StarCoins);
			Assert.DoesNotContain("cancelled", InProcessGame.Screen());
			InAppPurchases.SucceedNextPurchase();
			Buy(UnityEngine.Object.FindObjectOfType<NoAdsOffer>());
			Assert.True(Player.Instance.NoAds);
			// 1.000.000 plus the 500.000 of No-Ads.
			Assert.Equal(1500000, game.Money);
			Assert.DoesNotContain("NO ADS", InProcessGame.Screen());
			// Reset so later tests in the shared booted game see ads again.
			Player.Instance.NoAds = false;
		}

		// The audience of a game on the given turn with the tutorials done, resumed as the gameplay scene resumes a save.
		private static GameSession Audience(int turns, Action<GameSession> set)
		{
			InProcessGame.Boot();
			// A fresh dialogs camera and pool, so no dialog left open by an earlier test stays on
			// screen.
			UnityEngine.Object.Destroy(SceneController.Instance.DialogsPool.Camera);
			SceneController.Instance.DialogsPool = new DialogsPool();
			Player.Instance.SkipTutorial();
			GameSession.Current = new GameSession();
			GameSession.Current.State = GameSession.States.Audience;
			GameSession.Current.Turns = turns;
			if (set != null)
			{
				set(GameSession.Current);
			}
			// The gameplay scene is entered with the state set above, as on a resumed save.
			return Resume(turns);
		}

		private static GameSession Resume(int turns)
		{
			// The turn count must be set before the scene switch. Resuming twice with the same
			// number passes no turn.
			GameSession.Current.Turns = turns;
			SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
			InProcessGame.Frames(5);
			return GameSession.Current;
		}

		private static void Buy(GameOffer offer)
		{
			// On failure the current screen is shown.
			Assert.True(TouchManager.Tap(offer.transform.Find("Buy").gameObject), InProcessGame.Screen());
			InProcessGame.Frames(5);
		}

		// Each pattern matches after the one before it.
		private static void InOrder(string output, params string[] patterns)
		{
			int at = 0;
			foreach (string pattern in patterns)
			{
				// "\r" is stripped so patterns use "\n" alone. The search starts where the
				// previous match ended, so patterns must appear in order.
				Match match = new Regex(pattern).Match(output.Replace("\r", ""), at);
				Assert.True(match.Success, "not found after " + at + ": " + pattern + "\n" + output);
				at = match.Index + match.Length;
			}
		}
	}
}
