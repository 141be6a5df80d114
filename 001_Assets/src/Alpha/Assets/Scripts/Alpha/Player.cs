/*
 * Keeps one persistent player profile: a lazily created singleton whose properties read and write
 * named values in a DataTree, using the given default whenever a key is absent. Each setter writes
 * its value into the tree and sets `dirty`. `SaveToFile` writes the tree only after `LoadFromFile`
 * has run, only when something changed or `force` is set, and only for the object held in
 * `_instance`. Some properties also cache the value in a field that starts at a sentinel (-1,
 * `DateTime.MinValue` or null). Consul and coin changes raise game events, and a few counters also
 * push achievement progress.
 */
using System;
using Alpha;
using Hive.LLSdk;
using UnityEngine;
using Hive.InAppPurchases;
using Hive.XmlDataFactory;

namespace Alpha
{
	public class Player : IAnalyticsHelperData
	{
		/// <summary>
		/// Lazy singleton: the first get creates an empty Player, and the setter can replace it.
		/// Only the object stored here can load or save (see `IsRealPlayer`).
		/// </summary>
		public static Player Instance
		{
			get
			{
				if (Player._instance == null)
				{
					Player._instance = new Player();
				}
				return Player._instance;
			}
			set
			{
				Player._instance = value;
			}
		}

		/// <summary>
		/// True only for the object currently held in `_instance`. Any other Player, such as one
		/// made with `new` or one replaced through the `Instance` setter, skips `LoadFromFile` and
		/// `SaveToFile`.
		/// </summary>
		public bool IsRealPlayer
		{
			get
			{
				return object.ReferenceEquals(this, Player._instance);
			}
		}

		/// <summary>
		/// Holds every persisted value, keyed by dotted paths such as "Player.Coins" or
		/// "Stats.Turns". The properties below read and write this tree directly.
		/// </summary>
		private DataTree _dataRoot = new DataTree();

		public DataTreeNode DataRoot
		{
			get
			{
				return this._dataRoot;
			}
		}

		/// <summary>
		/// The `filename` argument is not used here. The file is always named by `FILE_NAME`.
		/// </summary>
		public void SaveToFile(string filename = null, bool force = false)
		{
			if (!this.IsRealPlayer)
			{
				return;
			}
			// Without a prior `LoadFromFile`, nothing is saved even with `force`. With a load
			// done, saving needs either `dirty` or `force`.
			if (!this._isLoaded || (!this.dirty && !force))
			{
				return;
			}
			// Quest progress is saved first, and only when this save actually goes ahead.
			QuestManager.Instance.SaveProgress();
			StorageOld.Save(this._dataRoot, FILE_NAME);
			// Cleared only after both save calls return, so if either one throws, the object stays
			// dirty.
			this.dirty = false;
		}

		/// <summary>
		/// Fills the existing tree in place, so the `DataRoot` reference that callers hold stays
		/// the same object.
		/// </summary>
		public void LoadFromFile(string filename = null)
		{
			if (!this.IsRealPlayer)
			{
				return;
			}
			StorageOld.Load(this._dataRoot, FILE_NAME, null, null);
			// The cached fields (`_consul`, `_starCoins`, `_hapticEnabled`, `_language` and the
			// cached dates) are not reset here. A value read before loading stays cached from its
			// default.
			this._isLoaded = true;
			this.dirty = false;
		}

		/// <summary>
		/// Analytics counters live under the "LLAnalyticsHelperData." prefix with default 0. Each
		/// setter stores the raw value and marks the profile dirty, with no comparison to the old
		/// value.
		/// </summary>
		public int AppLovinShowCount
		{
			get
			{
				return this.DataRoot.GetInt32("LLAnalyticsHelperData.AppLovinShowCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("LLAnalyticsHelperData.AppLovinShowCount", value, true);
				this.dirty = true;
			}
		}

		public int IronSourceShowCount
		{
			get
			{
				return this.DataRoot.GetInt32("LLAnalyticsHelperData.IronSourceShowCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("LLAnalyticsHelperData.IronSourceShowCount", value, true);
				this.dirty = true;
			}
		}

		public int AdMobBannerLoadCount
		{
			get
			{
				return this.DataRoot.GetInt32("LLAnalyticsHelperData.AdMobBannerLoadCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("LLAnalyticsHelperData.AdMobBannerLoadCount", value, true);
				this.dirty = true;
			}
		}

		public int AppSessionsCount
		{
			get
			{
				return this.DataRoot.GetInt32("LLAnalyticsHelperData.AppSessionsCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("LLAnalyticsHelperData.AppSessionsCount", value, true);
				this.dirty = true;
			}
		}

		public int MatchesCompletedCount
		{
			get
			{
				return this.DataRoot.GetInt32("LLAnalyticsHelperData.MatchesCompletedCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("LLAnalyticsHelperData.MatchesCompletedCount", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Sentinel `MinValue` means the stored last time has not been read yet.
		/// </summary>
		private DateTime _safeUtcNow = DateTime.MinValue;

		/// <summary>
		/// A clock that never goes backwards past the latest time it has returned, which is
		/// persisted across sessions. Example: the stored time is 10:00 UTC and the device clock
		/// now reads 09:00, so the result is 10:00 and nothing is written. Once the clock reads
		/// 10:05, the result is 10:05 and that value is stored.
		/// </summary>
		public DateTime SafeUtcNow
		{
			get
			{
				if (this._safeUtcNow == DateTime.MinValue)
				{
					// With no stored value, the default is the current time, so the first call
					// simply accepts the current clock.
					this._safeUtcNow = new DateTime(this.DataRoot.GetInt64("Player.LastDateTime", DateTime.UtcNow.Ticks), DateTimeKind.Utc);
				}
				DateTime utcNow = DateTime.UtcNow;
				if (utcNow >= this._safeUtcNow)
				{
					this._safeUtcNow = utcNow;
					// Every call where the clock has not gone back rewrites the key and marks the
					// profile dirty, even when the time is unchanged.
					this.DataRoot.SetInt64("Player.LastDateTime", this._safeUtcNow.Ticks, true);
					this.dirty = true;
				}
				return this._safeUtcNow;
			}
		}

		/// <summary>
		/// -1 means not yet read from the tree. It also means the setter's comparison runs against
		/// -1 if `Consul` is set before it is ever read.
		/// </summary>
		private int _consul = -1;

		public int Consul
		{
			get
			{
				if (this._consul == -1)
				{
					// A fresh profile starts at `GameConst.STARTING_CONSUL + 1`.
					this._consul = this.DataRoot.GetInt32("Player.Consul", GameConst.STARTING_CONSUL + 1);
				}
				return this._consul;
			}
			set
{
				// Marks dirty only when the value differs from the cached field. Setting the same
				// value raises no event and writes nothing.
				this.dirty |= this._consul != value;
				if (this._consul != value)
				{
					// The event is raised before the field is updated. Any handler that runs
					// inside `Raise` and reads `Consul` sees the old value.
					Events.Instance.Raise(new ConsulChangedEvent(value));
					this._consul = value;
					this.DataRoot.SetInt32("Player.Consul", value, true);
				}
			}
		}

		/// <summary>
		/// -1 means not yet read. The value is stored under the key "Player.Coins", and a fresh
		/// profile gets `GameConst.STARTING_COINS`.
		/// </summary>
		private int _starCoins = -1;

		public int StarCoins
		{
			get
			{
				if (this._starCoins == -1)
				{
					this._starCoins = this.DataRoot.GetInt32("Player.Coins", GameConst.STARTING_COINS);
				}
				return this._starCoins;
			}
			set
{
				// Follows the same order as `Consul`: the event is raised with the new value, then
				// the cache and the tree are updated. Equal values are ignored.
				this.dirty |= this._starCoins != value;
				if (this._starCoins != value)
				{
					Events.Instance.Raise(new CoinsChangedEvent(value));
					this._starCoins = value;
					this.DataRoot.SetInt32("Player.Coins", value, true);
				}
			}
		}

		/// <summary>
		/// Always false. Nothing is read from the tree.
		/// </summary>
		public bool SimpleGraphic
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Null until the first read, after which the stored flag under "Player.HapticEnabled" is
		/// cached. The default is true.
		/// </summary>
		private bool? _hapticEnabled = null;
		public bool TapticEnabled
		{
			get
			{
				if (!this._hapticEnabled.HasValue)
				{
					this._hapticEnabled = this.DataRoot.GetBoolean("Player.HapticEnabled", true);
				}
				return this._hapticEnabled.Value;
			}
			set
			{
				// Unlike `Consul`, this setter marks dirty and writes even when the value is
				// unchanged.
				this.dirty = true;
				this._hapticEnabled = value;
				this.DataRoot.SetBoolean("Player.HapticEnabled", value, true);
			}
		}

		/// <summary>
		/// An active subscription forces true whatever the stored flag says. The setter writes only
		/// the stored flag, so setting false while `Vip` is true still reads back as true.
		/// </summary>
		public bool NoAds
		{
			get
			{
				return this.Vip || this.DataRoot.GetBoolean("Player.NoAds", false);
			}
			set
			{
				this.DataRoot.SetBoolean("Player.NoAds", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Always reads false, and the setter discards its value.
		/// </summary>
		public bool ForcedCataclysm
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool VideoRewardContinue
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.VideoRewardContinue", true);
			}
			set
			{
				this.DataRoot.SetBoolean("Player.VideoRewardContinue", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Computed on every read from the three subscription products. Nothing is cached or
		/// persisted here.
		/// </summary>
		public bool Vip
		{
			get
			{
				return InAppProducts.MonthlySubscription.SubscriptionActive || InAppProducts.YearlySubscription.SubscriptionActive || InAppProducts.WeeklySubscription.SubscriptionActive;
			}
		}

		private DateTime _lastVipReward = DateTime.MinValue;

		public DateTime LastVipReward
		{
			get
			{
				// The stored default is `MinValue`, which is also the sentinel. Until a reward
				// time has been set, every read goes back to the tree.
				if (this._lastVipReward == DateTime.MinValue)
				{
					this._lastVipReward = new DateTime(this.DataRoot.GetInt64("Player.LastVipReward", DateTime.MinValue.Ticks), DateTimeKind.Utc);
				}
				return this._lastVipReward;
			}
			set
			{
				this.dirty = true;
				this._lastVipReward = value;
				this.DataRoot.SetInt64("Player.LastVipReward", value.Ticks, true);
			}
		}

		/// <summary>
		/// Null means either not yet read or no bonus time set. In storage, 0 ticks stands for
		/// null.
		/// </summary>
		private DateTime? _advicesBonusTime = null;

		public DateTime? AdvicesBonusTime
		{
			get
			{
				// Reads the key once to test for 0 and again to build the value. A stored 0 leaves
				// the result null.
				if (this._advicesBonusTime == null && this.DataRoot.GetInt64("Player.AdvicesBonusTime", 0L) != 0L)
					this._advicesBonusTime = new DateTime(this.DataRoot.GetInt64("Player.AdvicesBonusTime", 0L), DateTimeKind.Utc);
				return this._advicesBonusTime;
			}
			set
			{
				this._advicesBonusTime = value;
				// Clearing writes 0 rather than removing the key, matching the 0-means-null rule
				// the getter uses.
				if (value == null)
				{
					this.DataRoot.SetInt64("Player.AdvicesBonusTime", 0L, true);
					this.dirty = true;
					return;
				}
				this.DataRoot.SetInt64("Player.AdvicesBonusTime", value.Value.Ticks, true);
				this.dirty = true;
			}
		}

		public bool AdvicesBonusRecieved
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.AdvicesBonusRecieved", false);
			}
			set
			{
				this.DataRoot.SetBoolean("Player.AdvicesBonusRecieved", value, true);
				this.dirty = true;
			}
		}

		public bool NotifyAboutAdviser
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.NotifyAboutAdviser", false);
			}
			set
			{
				this.DataRoot.SetBoolean("Player.NotifyAboutAdviser", value, true);
				this.dirty = true;
			}
		}

		public bool ZenrariaInstagramm
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.ZenrariaInstagramm", false);
			}
			set
			{
				this.DataRoot.SetBoolean("Player.ZenrariaInstagramm", value, true);
				this.dirty = true;
			}
		}

		public bool GarrarexTwitter
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.GarrarexTwitter", false);
			}
			set
			{
				this.DataRoot.SetBoolean("Player.GarrarexTwitter", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// The flags and counters from here down share one pattern: read with a default, write the
		/// raw value, mark dirty. They differ only in key and default.
		/// </summary>
		public int QuestsCycle
		{
			get
			{
				return this.DataRoot.GetInt32("Player.QuestsCycle", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Player.QuestsCycle", value, true);
				this.dirty = true;
			}
		}

		public bool ShowedFreeMoneyDialog
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.ShowedFreeMoneyDialog", false);
			}
			set
			{
				this.DataRoot.SetBoolean("Player.ShowedFreeMoneyDialog", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Unlike most flags this one defaults to true, so a fresh profile reports true until it is
		/// set.
		/// </summary>
		public bool FBFirstLogin
		{
			get
			{
				return this.DataRoot.GetBoolean("Stats.FBFirstLogin", true);
			}
			set
			{
				this.DataRoot.SetBoolean("Stats.FBFirstLogin", value, true);
				this.dirty = true;
			}
		}

		public int TotalTurns
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.Turns", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.Turns", value, true);
				this.dirty = true;
			}
		}

		public int MaxTurnsInOneSession
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.MaxTurnsInOneSession", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.MaxTurnsInOneSession", value, true);
				this.dirty = true;
			}
		}

		public int TotalSessions
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalSessions", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.TotalSessions", value, true);
				this.dirty = true;
			}
		}

		public int TotalMoneySpend
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.MoneySpend", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.MoneySpend", value, true);
				this.dirty = true;
			}
		}

		public int TotalMoneyIncome
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalMoneyIncome", 0);
			}
			// Achievement progress gets the difference from the stored total, so it must be
			// computed before the new total is written. Example: stored 100, new value 150, so
			// both achievements rise by 50. A lower value passes a negative amount.
			set
			{
				AchievementProgress.IncreaseBy("Rich", value - this.TotalMoneyIncome);
				AchievementProgress.IncreaseBy("SoRich", value - this.TotalMoneyIncome);
				this.DataRoot.SetInt32("Stats.TotalMoneyIncome", value, true);
				this.dirty = true;
			}
		}

		public int ConsulUsed
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.ConsulUsed", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.ConsulUsed", value, true);
				this.dirty = true;
			}
		}

		public int Revolutions
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.Revolutions", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.Revolutions", value, true);
				this.dirty = true;
			}
		}

		public int TotalBribes
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalBribes", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.TotalBribes", value, true);
				this.dirty = true;
			}
		}

		public int TotalJails
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalJails", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.TotalJails", value, true);
				this.dirty = true;
			}
		}

		public int PlotsRemoved
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.PlotsRemoved", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.PlotsRemoved", value, true);
				this.dirty = true;
			}
		}

		public int WarningsCount
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.WarningsCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.WarningsCount", value, true);
				this.dirty = true;
			}
		}

		public int TotalPlotsCount
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalPlotsCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.TotalPlotsCount", value, true);
				this.dirty = true;
			}
		}

		public int YesAnswers
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.YesAnswers", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.YesAnswers", value, true);
				this.dirty = true;
			}
		}

		public int NoAnswers
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.NoAnswers", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.NoAnswers", value, true);
				// Adds exactly 1 to the achievement on every set, whatever the change in the
				// counter, so callers are expected to set this once per answer.
				AchievementProgress.IncreaseBy("SayNo", 1);
				this.dirty = true;
			}
		}

		public int WarsVictored
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.WarsVictored", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.WarsVictored", value, true);
				this.dirty = true;
			}
		}

		public int WarsDefeated
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.WarsDefeated", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.WarsDefeated", value, true);
				this.dirty = true;
			}
		}

		public int SecurityHired
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.SecurityHired", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.SecurityHired", value, true);
				this.dirty = true;
			}
		}

		public int SecurityKilled
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.SecurityKilled", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.SecurityKilled", value, true);
				this.dirty = true;
			}
		}

		public int AttempAvoided
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.AttempAvoided", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.AttempAvoided", value, true);
				this.dirty = true;
			}
		}

		public int LongestRule
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.LongestRule", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.LongestRule", value, true);
				this.dirty = true;
			}
		}

		public int PopularPassions
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.PopularPassions", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.PopularPassions", value, true);
				this.dirty = true;
			}
		}

		public int PopularPassionsAccepted
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.PopularPassionsAccepted", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.PopularPassionsAccepted", value, true);
				this.dirty = true;
			}
		}

		public int PopularPassionsDeclined
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.PopularPassionsDeclined", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.PopularPassionsDeclined", value, true);
				this.dirty = true;
			}
		}

		public int Plagues
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.Plagues", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.Plagues", value, true);
				this.dirty = true;
			}
		}

		public int Cataclysms
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.Cataclysms", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.Cataclysms", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Derived on each read as `Plagues + Cataclysms`. It has no key of its own.
		/// </summary>
		public int Catastrophies
		{
			get
			{
				return this.Plagues + this.Cataclysms;
			}
		}

		/// <summary>
		/// Per-faction keys are built from `faction.KeyName`, for example
		/// "Stats.Factions.Instance.X.AudienceCount" for a KeyName of X. Factions with equal
		/// KeyNames share one value.
		/// </summary>
		public int GetAudienceCount(Faction faction)
		{
			return this.DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.AudienceCount", faction.KeyName), 0);
		}

		public void SetAudienceCount(Faction faction, int value)
		{
			this.DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.AudienceCount", faction.KeyName), value, true);
			this.dirty = true;
		}

		/// <summary>
		/// Adds up `GetTotalAudienceCount` (not `GetAudienceCount`) over the factions of
		/// `GameSession.Current`. A session with no factions gives 0.
		/// </summary>
		public int AllAudienceCount
		{
			get
			{
				int res = 0;
				GameSession.Current.Factions.ForEach(delegate(Faction f)
				{
					res += this.GetTotalAudienceCount(f);
				});
				return res;
			}
		}

		public int GetGoldCount(Faction faction)
		{
			return this.DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.GoldCount", faction.KeyName), 0);
		}

		public void SetGoldCount(Faction faction, int value)
		{
			this.DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.GoldCount", faction.KeyName), value, true);
			this.dirty = true;
		}

		/// <summary>
		/// The same kind of sum, over each faction's stored gold count.
		/// </summary>
		public int GoldCrossGained
		{
			get
			{
				int res = 0;
				GameSession.Current.Factions.ForEach(delegate(Faction f)
				{
					res += this.GetGoldCount(f);
				});
				return res;
			}
		}

		public int GetTotalAudienceCount(Faction faction)
		{
			return this.DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.TotalAudienceCount", faction.KeyName), 0);
		}

		public void SetTotalAudienceCount(Faction faction, int value)
		{
			this.DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.TotalAudienceCount", faction.KeyName), value, true);
			this.dirty = true;
		}

		/// <summary>
		/// These flags sit under "Stats.{KeyName}.WasGold" and "Stats.{KeyName}.WasRed", outside
		/// the "Stats.Factions.Instance" branch the counters use.
		/// </summary>
		public bool GetWasGold(Faction faction)
		{
			return this.DataRoot.GetBoolean(string.Format("Stats.{0}.WasGold", faction.KeyName), false);
		}

		public bool GetWasRed(Faction faction)
		{
			return this.DataRoot.GetBoolean(string.Format("Stats.{0}.WasRed", faction.KeyName), false);
		}

		public void SetWasGold(Faction faction)
		{
			// The achievement is bumped only the first time a faction is marked. Repeat calls
			// still write true and mark dirty, but add no progress.
			if (!this.GetWasGold(faction))
			{
				AchievementProgress.IncreaseBy("AllGold", 1);
			}
			this.DataRoot.SetBoolean(string.Format("Stats.{0}.WasGold", faction.KeyName), true, true);
			this.dirty = true;
		}

		public void SetWasRed(Faction faction)
		{
			// Same first-time rule as `SetWasGold`, for the red flag and its own achievement key.
			if (!this.GetWasRed(faction))
			{
				AchievementProgress.IncreaseBy("Hitler", 1);
			}
			this.DataRoot.SetBoolean(string.Format("Stats.{0}.WasRed", faction.KeyName), true, true);
			this.dirty = true;
		}

		public int OilDerricks
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.OilDerricks", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.OilDerricks", value, true);
				this.dirty = true;
			}
		}

		public int MoneyFromOil
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.MoneyFromOil", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.MoneyFromOil", value, true);
				this.dirty = true;
			}
		}

		public bool EnabledMyMajestyPromo
		{
			get
			{
				return this.DataRoot.GetBoolean("Promo.MyMajesty", true);
			}
			set
			{
				// The write is guarded by the whole-profile `dirty` flag, not just by this change.
				// An unchanged value is still rewritten whenever some other change is pending, and
				// `dirty` never goes from true back to false here.
				this.dirty |= (this.EnabledMyMajestyPromo != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Promo.MyMajesty", value, true);
				}
			}
		}

		public bool IsApplicationRated
		{
			get
			{
				return this.DataRoot.GetBoolean("Game.IsRated", false);
			}
			set
			{
				this.dirty |= (this.IsApplicationRated != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Game.IsRated", value, true);
				}
			}
		}

		/// <summary>
		/// Null until first read. The getter fills it from storage or from the system language.
		/// </summary>
		private string _language = null;

		public string Language
		{
			get
			{
				if (this._language == null)
				{
					this._language = this.DataRoot.GetString("Game.Language", null);
					// With no stored language, Russian system settings give "ru-RU" and every
					// other language gives "en-US". The choice is persisted at once, so later
					// system-language changes have no effect.
					if (this._language == null)
					{
						if (Application.systemLanguage == SystemLanguage.Russian)
						{
							this._language = "ru-RU";
						}
						else
						{
							this._language = "en-US";
						}
						this.dirty = true;
						this.DataRoot.SetString("Game.Language", this._language, true);
					}
				}
				return this._language;
			}
			set
			{
				// Compares against the cached field, which is null if `Language` has not been read
				// yet. Setting any non-null value before the first read therefore counts as a
				// change.
				this.dirty |= (this._language != value);
				if (this.dirty)
				{
					this._language = value;
					this.DataRoot.SetString("Game.Language", value, true);
				}
			}
		}

		public long InGameTicks
		{
			get
			{
				return this.DataRoot.GetInt64("Player.InGameTicks", 0L);
			}
			set
			{
				this.DataRoot.SetInt64("Player.InGameTicks", value, true);
				this.dirty = true;
			}
		}

		public bool MusicEnabled
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.MusicEnabled", true);
			}
			set
			{
				this.dirty |= (this.MusicEnabled != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.MusicEnabled", value, true);
				}
			}
		}

		/// <summary>
		/// The key is "Player.SxfEnabled" exactly as written. Changing the string would make the
		/// getter miss values already saved under it.
		/// </summary>
		public bool SfxEnabled
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.SxfEnabled", true);
			}
			set
			{
				this.dirty |= (this.SfxEnabled != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.SxfEnabled", value, true);
				}
			}
		}

		/// <summary>
		/// Sets every tutorial flag back to true, so each tutorial counts as pending again.
		/// </summary>
		public void ResetTutorial()
		{
			this.MainTutorial = true;
			this.QuestionTutorial = true;
			this.ReportTutorial = true;
			this.SecondAudienceTutorial = true;
			// Adds one consul, through the singleton, only when the consul tutorial was not
			// pending. Calling `ResetTutorial` twice in a row therefore adds at most one.
			if (!this.ConsulTutorial)
			{
				Player.Instance.Consul++;
			}
			this.ConsulTutorial = true;
			this.GoldCrossTutorial = true;
			this.WarningTutorial = true;
			this.PlotTutorial = true;
			this.JailTutorial = true;
			this.QuestTutorial = true;
			this.OverflowTutorial = true;
			this.YouCanEarnTutorial = true;
			this.AttemptTutorial = true;
			this.EndAttemptTutorial = true;
			this.BuySecurityTutorial = true;
			this.PassionTutorial = true;
			this.WarTutorial = true;
			this.CataclysmTutorial = true;
			this.MarketTutorial = true;
			this.OilTutorial = true;
			this.BonusTyrantsTutorial = true;
			this.CataclysmDestroysDerricksTutorial = true;
		}

		/// <summary>
		/// Marks every tutorial flag false. The quest button is shown only if a `QuestControl`
		/// instance exists at that moment.
		/// </summary>
		public void SkipTutorial()
		{
			this.MainTutorial = false;
			this.QuestionTutorial = false;
			this.ReportTutorial = false;
			this.SecondAudienceTutorial = false;
			this.ConsulTutorial = false;
			this.GoldCrossTutorial = false;
			this.WarningTutorial = false;
			this.PlotTutorial = false;
			this.JailTutorial = false;
			this.QuestTutorial = false;
			this.OverflowTutorial = false;
			this.YouCanEarnTutorial = false;
			this.AttemptTutorial = false;
			this.EndAttemptTutorial = false;
			this.BuySecurityTutorial = false;
			this.PassionTutorial = false;
			this.WarTutorial = false;
			this.CataclysmTutorial = false;
			this.MarketTutorial = false;
			this.OilTutorial = false;
			this.BonusTyrantsTutorial = false;
			this.CataclysmDestroysDerricksTutorial = false;
			if (QuestControl.Instance != null)
			{
				QuestControl.Instance.ShowButton(true);
			}
		}

		/// <summary>
		/// Tutorial flags default to true on a fresh profile, and `SkipTutorial` or gameplay clears
		/// them. Each setter follows the guarded-write rule described at `EnabledMyMajestyPromo`.
		/// </summary>
		public bool MainTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsMainTutorial", true);
			}
			set
			{
				this.dirty |= (this.MainTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsMainTutorial", value, true);
				}
			}
		}

		public bool QuestionTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsQuestionTutorial", true);
			}
			set
			{
				this.dirty |= (this.QuestionTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsQuestionTutorial", value, true);
				}
			}
		}

		public bool ReportTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsReportTutorial", true);
			}
			set
			{
				this.dirty |= (this.ReportTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsReportTutorial", value, true);
				}
			}
		}

		public bool SecondAudienceTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsSecondAudienceTutorial", true);
			}
			set
			{
				this.dirty |= (this.SecondAudienceTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsSecondAudienceTutorial", value, true);
				}
			}
		}

		public bool ConsulTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsConsulTutorial", true);
			}
			set
			{
				this.dirty |= (this.ConsulTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsConsulTutorial", value, true);
				}
			}
		}

		public bool OilTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsOilTutorial", true);
			}
			set
			{
				this.dirty |= (this.OilTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsOilTutorial", value, true);
				}
			}
		}

		public bool GoldCrossTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsGoldCrossTutorial", true);
			}
			set
			{
				this.dirty |= (this.GoldCrossTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsGoldCrossTutorial", value, true);
				}
			}
		}

		public bool WarningTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsWarningTutorial", true);
			}
			set
			{
				this.dirty |= (this.WarningTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsWarningTutorial", value, true);
				}
			}
		}

		public bool PlotTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsPlotTutorial", true);
			}
			set
			{
				this.dirty |= (this.PlotTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsPlotTutorial", value, true);
				}
			}
		}

		public bool JailTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsJailTutorial", true);
			}
			set
			{
				this.dirty |= (this.JailTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsJailTutorial", value, true);
				}
			}
		}

		public bool QuestTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsQuestTutorial", true);
			}
			set
			{
				this.dirty |= (this.QuestTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsQuestTutorial", value, true);
				}
			}
		}

		public bool OverflowTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsOverflowTutorial", true);
			}
			set
			{
				this.dirty |= (this.OverflowTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsOverflowTutorial", value, true);
				}
			}
		}

		/// <summary>
		/// From here the keys drop the "Is" prefix, for example "Player.YouCanEarnTutorial". Each
		/// key string has to match its saved data exactly.
		/// </summary>
		public bool YouCanEarnTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.YouCanEarnTutorial", true);
			}
			set
			{
				this.dirty |= (this.YouCanEarnTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.YouCanEarnTutorial", value, true);
				}
			}
		}

		public bool AttemptTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.AttemptTutorial", true);
			}
			set
			{
				this.dirty |= (this.AttemptTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.AttemptTutorial", value, true);
				}
			}
		}

		public bool EndAttemptTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.EndAttemptTutorial", true);
			}
			set
			{
				this.dirty |= (this.EndAttemptTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.EndAttemptTutorial", value, true);
				}
			}
		}

		public bool BuySecurityTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.BuySecurityTutorial", true);
			}
			set
			{
				this.dirty |= (this.BuySecurityTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.BuySecurityTutorial", value, true);
				}
			}
		}

		public bool PassionTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.PassionTutorial", true);
			}
			set
			{
				this.dirty |= (this.PassionTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.PassionTutorial", value, true);
				}
			}
		}

		public bool WarTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.WarTutorial", true);
			}
			set
			{
				this.dirty |= (this.WarTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.WarTutorial", value, true);
				}
			}
		}

		public bool CataclysmTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.CataclysmTutorial", true);
			}
			set
			{
				this.dirty |= (this.CataclysmTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.CataclysmTutorial", value, true);
				}
			}
		}

		public bool MarketTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.MarketTutorial", true);
			}
			set
			{
				this.dirty |= (this.MarketTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.MarketTutorial", value, true);
				}
			}
		}

		public bool BonusTyrantsTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.BonusTyrantsTutorial", true);
			}
			set
			{
				this.dirty |= (this.BonusTyrantsTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.BonusTyrantsTutorial", value, true);
				}
			}
		}

		public bool CataclysmDestroysDerricksTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.CataclysmDestroysDerricksTutorial", true);
			}
			set
			{
				this.dirty |= (this.CataclysmDestroysDerricksTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.CataclysmDestroysDerricksTutorial", value, true);
				}
			}
		}
        
		/// <summary>
		/// A stored value below zero means no offer time yet. The first read then sets it to 48
		/// hours (172800 seconds) after `SafeUtcNow` in local time and saves it through the setter.
		/// Example: `SafeUtcNow` converts to 12:00 local on day 1, so the stamp becomes 12:00 local
		/// on day 3.
		/// </summary>
		public DateTime CoinsBundleOfferTimeStamp
		{
			get
			{
				long start = this.DataRoot.GetInt64("Player.CoinsBundleOfferTimeStamp", -1L);
				if (start < 0L)
				{
					start = this.SafeUtcNow.ToLocalTime().AddSeconds(172800.0).Ticks;
					// Assigning through the property writes the key and marks the profile dirty,
					// so later reads return the stored stamp instead of recomputing it.
					return this.CoinsBundleOfferTimeStamp = new DateTime(start, DateTimeKind.Local);
				}
				// Ticks are stored without their kind, and each read tags them as Local again.
				return new DateTime(start, DateTimeKind.Local);
			}
			set
			{
				this.DataRoot.SetInt64("Player.CoinsBundleOfferTimeStamp", value.Ticks, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// The storage name used by both `LoadFromFile` and `SaveToFile`.
		/// </summary>
		public const string FILE_NAME = "player";
		private static Player _instance = null;
		/// <summary>
		/// Set only by `LoadFromFile`, and while false it blocks every save.
		/// </summary>
		private bool _isLoaded;
		/// <summary>
		/// Set by the setters and cleared only by a load or a completed save.
		/// </summary>
		protected bool dirty;
		/// <summary>
		/// A plain field that is not stored in the tree, so it is neither saved nor loaded.
		/// </summary>
		public bool IsActiveConsul;
	}
}
