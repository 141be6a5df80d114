/*
 * Describes every product the game sells through in-app purchase: five consumable crystal packs,
 * one non-consumable ad removal and three subscriptions. Each product is built on first read, then
 * cached and returned on later reads. Store ids are the app's bundle id, then ".iap.", then a
 * product suffix. The class also supplies a purchase payload and the localized terms message.
 */
using Hive;
using Hive.InAppPurchases;
using Hive.LLSdk;

/// <summary>
/// Information about all products that can be bought in-app
/// </summary>
public static class InAppProducts
{
    /// <summary>
    /// Read once, when the class is initialized, from AppProfile; with a bundle id of "app.bundle",
    /// the small pack's id becomes "app.bundle.iap.crystals.s".
    /// </summary>
    static string bundleId = AppProfile.Instance.BundleId;
    /// <summary>
    /// Suffixes for the subscription ids; they are appended after ".iap.", so the weekly id ends in
    /// ".iap.diamondweekly".
    /// </summary>
    static string week = "diamondweekly";
    static string month = "diamondmonthly";
    static string year = "diamondyearly";


    static LLInAppProduct _crystals1 = null;
    /// <summary>
    /// The crystal counts in the titles, 100 to 8000, are the same numbers as GameConst's IAP
    /// tiers.
    /// </summary>
    public static LLInAppProduct Crystals1
    {
        get
        {
            return _crystals1 ?? (_crystals1 = new LLInAppProduct(
                "100 Crystals",
                2,
                bundleId + ".iap.crystals.s",
                InAppProductType.Consumable));
        }
    }

    static LLInAppProduct _crystals2 = null;
    public static LLInAppProduct Crystals2
    {
        get
        {
            return _crystals2 ?? (_crystals2 = new LLInAppProduct(
                "250 Crystals",
                4,
                bundleId + ".iap.crystals.m",
                InAppProductType.Consumable));
        }
    }

    static LLInAppProduct _crystals3 = null;
    public static LLInAppProduct Crystals3
    {
        get
        {
            return _crystals3 ?? (_crystals3 = new LLInAppProduct(
                "700 Crystals",
                10,
                bundleId + ".iap.crystals.l",
                InAppProductType.Consumable));
        }
    }

    static LLInAppProduct _crystals4 = null;
    public static LLInAppProduct Crystals4
    {
        get
        {
            return _crystals4 ?? (_crystals4 = new LLInAppProduct(
                "3500 Crystals",
                50,
                bundleId + ".iap.crystals.xl",
                InAppProductType.Consumable));
        }
    }

    static LLInAppProduct _crystals5 = null;
    public static LLInAppProduct Crystals5
    {
        get
        {
            return _crystals5 ?? (_crystals5 = new LLInAppProduct(
                "8000 Crystals",
                60,
                bundleId + ".iap.crystals.xxl",
                InAppProductType.Consumable));
        }
    }

    static LLInAppProduct _noAds = null;
    public static LLInAppProduct NoAds
    {
        get
        {
            // NonConsumable, unlike the crystal packs, so the store keeps the ad-removal purchase
            // instead of using it up.
            return _noAds ?? (_noAds = new LLInAppProduct(
                "Remove ads",
                5,
                bundleId + ".iap.noads",
                InAppProductType.NonConsumable));   
        }
    }

    static LLInAppProduct _monthlySubscription = null;
    public static LLInAppProduct MonthlySubscription
    {
        get
        {
            return _monthlySubscription ?? (_monthlySubscription = new LLInAppProduct(
                "Monthly Subscription",
                20,
                bundleId + ".iap." + month,
                InAppProductType.Subscription)); 
        }
    }

    static LLInAppProduct _yearlySubscription = null;
    public static LLInAppProduct YearlySubscription
    {
        get
        {
            return _yearlySubscription ?? (_yearlySubscription = new LLInAppProduct(
                "Yearly Subscription",
                60,
                bundleId + ".iap." + year,
                InAppProductType.Subscription)); 
        }
    }

    static LLInAppProduct _weeklySubscription = null;
    public static LLInAppProduct WeeklySubscription
    {
        get
        {
            return _weeklySubscription ?? (_weeklySubscription = new LLInAppProduct(
                "Weekly Subscription",
                8,
                bundleId + ".iap." + week,
                InAppProductType.Subscription));
        }
    }

    /// <summary>
    /// Returns what AnalyticsHelper.CreatePayload builds, with no change.
    /// </summary>
    public static string GetPayload()
    {
        return AnalyticsHelper.CreatePayload();
    }

    public static string TermsAndPolicyMessage
    {
        // The localized text places the store name at {0}; if the text has no {0}, the name is
        // left out, and a {1} or higher placeholder makes string.Format throw FormatException.
        get { return string.Format(LangLibrary.GetText("Vip.TermsAndPolicy"), "Google Play Store"); }
    }
}
