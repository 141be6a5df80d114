/*
 * Project-level application profile built on Hive.Application.AppProfile: it holds serialized
 * settings for several platform SDK extensions, a cheat flag and a paid-app id, and adds typed
 * static accessors to the shared base Instance. Each extension field carries AppProfileFilter
 * attributes naming the profile subclasses it is tagged for. The two URL methods return null here,
 * and subclasses can override them.
 */
using Hive.Application;
using Hive.Resources;
using Hive.Versioning;
using UnityEngine;

public abstract class AppProfile : Hive.Application.AppProfile
{
    [SerializeField]
    private bool _cheatMode;

    /// <summary>
    /// Initialized inline so the field is not null on a newly created profile; the filter names
    /// only the iOS profile.
    /// </summary>
    [SerializeField]
    [AppProfileFilter(ProfileType = typeof (IosAppProfile))]
    private FabricExtension _fabric = new FabricExtension();

    /// <summary>
    /// Tagged for the iOS and Android profiles.
    /// </summary>
    [SerializeField]
    [AppProfileFilter(ProfileType = typeof (IosAppProfile))]
    [AppProfileFilter(ProfileType = typeof (AndroidAppProfile))]
    private FacebookExtension _facebook = new FacebookExtension();

    /// <summary>
    /// Tagged for the iOS, Google Play and Windows Steam profiles.
    /// </summary>
    [SerializeField]
    [AppProfileFilter(ProfileType = typeof (IosAppProfile))]
    [AppProfileFilter(ProfileType = typeof (GooglePlayAppProfile))]
    [AppProfileFilter(ProfileType = typeof (WindowsSteamAppProfile))]
    private GameCenterExtension _gameCenter = new GameCenterExtension();

    /// <summary>
    /// Tagged for the iOS and Google Play profiles.
    /// </summary>
    [SerializeField]
    [AppProfileFilter(ProfileType = typeof (IosAppProfile))]
    [AppProfileFilter(ProfileType = typeof (GooglePlayAppProfile))]
    private InAppPurchasesExtension _inAppPurchases = new InAppPurchasesExtension();

    [SerializeField]
    [AppProfileFilter(ProfileType = typeof (IosAppProfile))]
    [AppProfileFilter(ProfileType = typeof (AndroidAppProfile))]
    private LLSdkExtension _llSdk = new LLSdkExtension();

    public string PaidAppID;

    protected AppProfile()
    {
    }

    public bool CheatMode
    {
        get { return _cheatMode; }
        set { _cheatMode = value; }
    }

    public FabricExtension Fabric
    {
        get { return _fabric; }
    }

    public FacebookExtension Facebook
    {
        get { return _facebook; }
    }

    /// <summary>
    /// Casts the base singleton; if that is null, the result is null, since casting null succeeds.
    /// </summary>
    public new static AppProfile Instance
    {
        get { return (AppProfile) Hive.Application.AppProfile.Instance; }
    }

    /// <summary>
    /// Each typed accessor casts the same instance, so asking for a platform other than the active
    /// profile's type throws InvalidCastException.
    /// </summary>
    public new static AndroidAppProfile Android
    {
        get { return (AndroidAppProfile) Hive.Application.AppProfile.Instance; }
    }

    public new static GooglePlayAppProfile GooglePlay
    {
        get { return (GooglePlayAppProfile) Hive.Application.AppProfile.Instance; }
    }

    public new static IosAppProfile Ios
    {
        get { return (IosAppProfile) Hive.Application.AppProfile.Instance; }
    }

    public new static WindowsAppProfile Windows
    {
        get { return (WindowsAppProfile) Hive.Application.AppProfile.Instance; }
    }

    public new static WindowsStandaloneAppProfile WindowsStandalone
    {
        get { return (WindowsStandaloneAppProfile) Hive.Application.AppProfile.Instance; }
    }

    public new static WindowsSteamAppProfile WindowsSteam
    {
        get { return (WindowsSteamAppProfile) Hive.Application.AppProfile.Instance; }
    }

    /// <summary>
    /// Returns null unless a subclass overrides it, so callers must handle null.
    /// </summary>
    public virtual string GetApplicationPageUrl(AppUrlType urlType = AppUrlType.PlatformDefault,
        string storeIdentifier = null)
    {
        return null;
    }

    /// <summary>
    /// Same default as GetApplicationPageUrl: null unless overridden.
    /// </summary>
    public virtual string GetApplicationReviewPageUrl(AppUrlType urlType = AppUrlType.PlatformDefault,
        string storeIdentifier = null)
    {
        return null;
    }

    public GameCenterExtension GameCenter
    {
        get { return _gameCenter; }
    }

    public InAppPurchasesExtension InAppPurchases
    {
        get { return _inAppPurchases; }
    }

    public LLSdkExtension LLSdk
    {
        get { return _llSdk; }
    }
}
