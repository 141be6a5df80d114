/*
 * Startup and lifecycle hooks for the game. ApplicationInit reads the app profile, loads the
 * player, applies its language and sound settings, starts the Hive host with achievements, a
 * leaderboard and CMS, counts the session and loads the game session. ApplicationBecomeActive and
 * ApplicationResignActive share SessionTicks to add each active stretch to the player's in-game
 * time. ApplicationResignActive saves the game and the player, and ApplicationBecomeActive grants
 * the one-time delayed adviser reward.
 */
using System;
using Alpha;
using Hive;
using Hive.Cms;
using Hive.GameCenter;
using Hive.InAppPurchases;
using SmartLocalization;
using UnityEngine;

public class AppDelegate : AppDelegateBase
{
	/// <summary>
	/// UTC ticks from the player's SafeUtcNow at the start of the current active stretch.
	/// </summary>
	public static long SessionTicks;

	public override void ApplicationInit()
	{
		// Reads the AppProfile text resource as JSON and copies its bundle id, version and store
		// page URL into a Google Play profile.
		Hive.Json.JsonNode settings = Hive.Json.JsonNode.ParseJsonString(Resources.Load<TextAsset>("AppProfile").text);
		GooglePlayAppProfile profile = new GooglePlayAppProfile();
		profile.BundleId = settings.GetString("BundleId");
		profile.ProductVersion = settings.GetString("ProductVersion");
		profile.StorePageUrl = settings.GetString("StorePageUrl");

		// The player must be loaded first, because the next lines read its language and sound
		// settings.
		Player.Instance.LoadFromFile();
		LanguageManager.Instance.ChangeLanguage(Player.Instance.Language);
		// Muting is the inverse of each enabled flag.
		SoundManager.Instance.MuteMusic = !Player.Instance.MusicEnabled;
		SoundManager.Instance.MuteSfx = !Player.Instance.SfxEnabled;

		// Registers the achievement list and a Turns leaderboard for Game Center, plus CMS on the
		// test backend with GameConfigService.
		HiveFoundation.StartHost(builder => builder
			.AddGameCenter(CreateAchievements(), new GcLeaderboard[] { new Leaderboard("Turns", Leaderboards.Turns) })
			.AddHiveCms(config => config.UseTestBackend().AddAppConfigService<GameConfigService>((Action<GameConfigService>)null)));
		// The platform's completion banner is off (GameCenter.Instance): a newly gained achievement shows the game's own dialog, which shares it.
		GameCenter.AchievementChanged += (achievement, source) =>
		{
			// Only achievements gained from the local source open the dialog.
			if (source == DataSource.Local && achievement.Gained)
			{
				SceneController.Instance.DialogsPool.ShowDialog(Dialogs.ShareAchievementDialog((Achievement)achievement));
			}
		};

		// Counts this launch in both session counters, then asks for the subscription product
		// data.
		Player.Instance.TotalSessions++;
		Player.Instance.AppSessionsCount++;
		UpdateSubscriptionStatus();

		// The new session is created and loaded before QuestControl.TryShow runs.
		GameSession.Current = new GameSession();
		GameSession.Current.Load();
		QuestControl.Instance.TryShow();
	}

	public override void ApplicationBecomeActive()
	{
		IsActive = true;
		// Marks where the stretch that ApplicationResignActive measures begins.
		SessionTicks = Player.Instance.SafeUtcNow.Ticks;
		// The second-day advisers promised by Dialogs.SecondDayAdvices (ConsulButton's tutorial) come a day after it was shown.
		if (!Player.Instance.AdvicesBonusRecieved && Player.Instance.AdvicesBonusTime != null && Player.Instance.SafeUtcNow >= Player.Instance.AdvicesBonusTime.Value.AddDays(1))
		{
			Player.Instance.AdvicesBonusRecieved = true;
			Player.Instance.Consul += GameConst.SECOND_DAY_CONSUL;
			SceneController.Instance.DialogsPool.ShowDialog(Dialogs.SecondDayReward());
		}
	}

	public override void ApplicationResignActive()
	{
		// Adds the active stretch, e.g. from tick 1000 to 1600 adds 600; resetting SessionTicks
		// keeps a second resign from counting the same span again.
		Player.Instance.InGameTicks += Player.Instance.SafeUtcNow.Ticks - SessionTicks;
		SessionTicks = Player.Instance.SafeUtcNow.Ticks;
		// The game session is saved only if one exists; the player is saved either way.
		if (GameSession.Current != null)
		{
			GameSession.Current.Save();
		}
		Player.Instance.SaveToFile(null, true);
	}

	public static void UpdateSubscriptionStatus()
	{
		// Requests store data for the weekly, monthly and yearly subscription products.
		InAppPurchases.RequestProductsData(new InAppProduct[] { InAppProducts.WeeklySubscription, InAppProducts.MonthlySubscription, InAppProducts.YearlySubscription }, (sender, args) => { });
	}

	public static void ApplySubscriptionRewards()
	{
		// Non-VIP players get nothing; each call for a VIP adds one more round of both bonuses.
		if (!Player.Instance.Vip)
		{
			return;
		}
		Player.Instance.StarCoins += GameConst.COINS_VIP_BONUS;
		Player.Instance.Consul += GameConst.CONSUL_VIP_BONUS;
	}

	/// <summary>
	/// Builds the achievement list given to AddGameCenter; each entry has an Achievements id, a
	/// number and a flag, and four entries also pass extra integers.
	/// </summary>
	private static GcAchievement[] CreateAchievements()
	{
		return new GcAchievement[]
		{
			new Achievement(Achievements.AllGold, 6, true),
			new Achievement(Achievements.Anarchy, 10, false),
			new Achievement(Achievements.SayNo, 100, false),
			new Achievement(Achievements.BudgetMaster, 1000000, false),
			new Achievement(Achievements.Rich, 1000000, false),
			new Achievement(Achievements.SoRich, 10000000, false),
			new Achievement(Achievements.Conqueror, 10, false),
			new Achievement(Achievements.ForTheArmy, 20, false, 201, 202, 203, 204),
			new Achievement(Achievements.ForTheFreedom, 20, false),
			new Achievement(Achievements.ForThePeople, 20, false),
			new Achievement(Achievements.ForThePolice, 20, false, 101, 102, 103, 104),
			new Achievement(Achievements.ForTheRiches, 20, false, 401, 402, 403, 404),
			new Achievement(Achievements.Hetero, 5, false, -503),
			new Achievement(Achievements.Hitler, 6, true),
			new Achievement(Achievements.Monarch, 100, false),
			new Achievement(Achievements.Patriot, 50, true),
			new Achievement(Achievements.Plots, 25, false),
			new Achievement(Achievements.Thinker, 100, false),
			new Achievement(Achievements.XXX, 10, false),
			new Achievement(Achievements.Traitor, 1, false),
			new Achievement(Achievements.Adored, 5, false),
			new Achievement(Achievements.Brain, 25, false),
			new Achievement(Achievements.Performer, 30, false),
			new Achievement(Achievements.Castro, 5, false),
			new Achievement(Achievements.StoneWall, 5, false),
			new Achievement(Achievements.Untouchable, 10, false),
			new Achievement(Achievements.Punisher, 10, false),
			new Achievement(Achievements.Victory, 5, false),
			new Achievement(Achievements.TrueLeader, 10, false),
			new Achievement(Achievements.Armageddon, 5, false),
			new Achievement(Achievements.OilKing, 10, false),
			new Achievement(Achievements.BlackGold, 3, true),
			new Achievement(Achievements.EarthGold, 1000000, false)
		};
	}
}
