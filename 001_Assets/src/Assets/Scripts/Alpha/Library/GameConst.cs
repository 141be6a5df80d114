/*
 * Game rules, prices, rewards and layout values read by the rest of the game, kept in one static
 * class. Most members are fixed numbers, but several properties compute their value on every read
 * from the player's ad state, the device type, a random draw or the current session's faction
 * reputation, so two reads can differ.
 */
using System;
using UnityEngine;

// Constants

public static class GameConst
{
    public static readonly Version VERSION = new Version(1, 0);

    // Config constants
    // наличные
    public static int STARTING_MONEY = 1500000;
    // советники
    public static int STARTING_CONSUL = 3;
    // советники второго дня
    public static int SECOND_DAY_CONSUL = 3;
    // монетки
    public static int STARTING_COINS = 100;

    public static int STARTING_MONEY_VIP = 3000000;
    public static int COINS_VIP_BONUS = 100;
    public static int CONSUL_VIP_BONUS = 3;

    /// <summary>
    /// Static readonly, so it is computed once from DScreen when GameConst is first initialized;
    /// later changes to DScreen do not move it.
    /// </summary>
    public static readonly float GUI_BOTTOM_STD = (DScreen.Size.y * 0.11f + DScreen.ZeroPoint.y);
    public const float GUI_BOTTOM_BANNER_OFFSET = 50f;
    
    /// <summary>
    /// Adds the banner offset only while ads are shown: if the standard bottom is 120, a player
    /// without NoAds gets 170 and a NoAds player gets 120.
    /// </summary>
    public static float GUI_BOTTOM 
    {
        get 
        {
            if (Alpha.Player.Instance.NoAds)
            {
                return GUI_BOTTOM_STD;
            }
            else
            {
                return GUI_BOTTOM_STD + GUI_BOTTOM_BANNER_OFFSET;
            }
        }
    }
    /// <summary>
    /// Gives 87 on devices reported as iPhone X and 47 otherwise, so GUI_TOP_SECOND below is 187 or
    /// 147.
    /// </summary>
    public static int GUI_TOP
    {
        get
        {
            return Hive.iPhone.IsIPhoneX ? 87 : 47;
        }
    }
    public static float GUI_TOP_SECOND
    {
        get
        {
            return GUI_TOP + 100;
        }
    }
    public const float GUI_DEPTH = -1f;
    
    public const int REPUTATION_WARNING_LEVEL = 3;

    public const int REPUTATION_SAFE_ZONE = 4;
    /// <summary>
    /// int.MaxValue marks "not computed yet"; the first read stores REPUTATION_MAX_LEVEL * 2, which
    /// is 20.
    /// </summary>
    private static int _reputationMaxTwice = int.MaxValue;
    public static int REPUTATION_MAX_TWICE
    {
        get
        {
            if(_reputationMaxTwice == int.MaxValue)
            {
                _reputationMaxTwice = REPUTATION_MAX_LEVEL * 2;
            }
            return _reputationMaxTwice;
        }
    }

    /// <summary>
    /// With the current constants this is 20 - 3 = 17.
    /// </summary>
    public static int OVERFLOW_WARNING_ZONE
    {
        get { return REPUTATION_MAX_TWICE - REPUTATION_WARNING_LEVEL; }
    }

    /// <summary>
    /// A const, so declaring it after the properties that use it changes nothing.
    /// </summary>
    public const int REPUTATION_MAX_LEVEL = 10;
    
    public const int GOLD_CROSS_BONUS = 20000;
    
    public const int JAIL_SPENDINGS = 30000;
    
    public const int STARTING_REPUTATION = 7;
    
    public const int JAIL_BY = 3;

    public const int JAILED_REPUTATION = 5;

    public const int DEFAULT_FEE = -100000;
    
    public const int DISORDER_TURNS = 3;
    
    public const int TURNS_TO_POPULAR_PASSION = 10;
	
	public const int POPULAR_PASSION_ROLLBACK = 4;

    public const int WAR_NORMAL_REPUTATION = 5;

    public const int WAR_BAD_REPUTATION = 3;

    public const int EVENTS_SAFE_ZONE = 10;

    public const int CATACLYSM_LENGTH = 5;

    /// <summary>
    /// Each read makes a new draw from Help.Random with bounds 2 and 5, so read it once and keep
    /// the value if the same delay is needed twice.
    /// </summary>
    public static int ADS_PLANE_DELAY
    {
        get
        {
            return Help.Random.Next(2, 5);
        }
    }

    public const int RATE_IT_DELAY = 10;

    public const int VUNGLE_BONUS = 150000;

    public const int VUNGLE_TURNS_DELAY = 2;

    public const int BASE_DERRICKS_BONUS = 50000;

    /// <summary>
    /// Riches reputation 11 or more gives 100000; exactly 10 is not greater than
    /// REPUTATION_MAX_LEVEL and gives 50000.
    /// </summary>
    public static int DERRICKS_BONUS
    {
        get
        {
            
            return GameSession.Current.Factions.Riches.Reputation > GameConst.REPUTATION_MAX_LEVEL ? 100000 : BASE_DERRICKS_BONUS;
        }
    }

    public const int QUEST_CHEST = 30;
    
    public const int STARS_FOR_MONEY = 50;

    public const int MONEY_FOR_STARS = 1000000;
    
    public const int STARS_FOR_CONSUL = 100;
    
    public const int CONSULS_IN_PACK = 10;
    
    public const int STARS_FOR_SECURITY = 100;
    
    public const int MONEY_FOR_SECURITY = 1000000;
    
    public const int MONEY_FOR_DERRICK = 500000;
    
    public const int STARS_FOR_DERRICK = 100;

    /// <summary>
    /// The tier amounts 100, 250, 700, 3500 and 8000 are the same numbers as the crystal product
    /// titles in InAppProducts.
    /// </summary>
    public const int IAP_TIER1 = 100;
    public const int IAP_TIER1_BONUS = 0;
    
    public const int IAP_TIER2 = 250;
    public const int IAP_TIER2_BONUS = 50;
    
    public const int IAP_TIER3 = 700;
    public const int IAP_TIER3_BONUS = 200;
    
    public const int IAP_TIER4 = 3500;
    public const int IAP_TIER4_BONUS = 1000;
    
    public const int IAP_TIER5 = 8000;
    public const int IAP_TIER5_BONUS = 3000;

    public const int IAP_REMOVE_ADS_BONUS = 500000;

    /// <summary>
    /// 48 hours expressed in seconds: 48 * 3600 = 172800.
    /// </summary>
    public const float COINS_BUNDLE_SALE_TIME = 48f * 3600f;

}
