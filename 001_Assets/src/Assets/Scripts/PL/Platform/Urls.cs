/// <summary>
/// Holds links to the legal and subscription pages as plain static fields, not const or readonly,
/// so any code can reassign them at run time.
/// </summary>
public static class Urls
{
    public static string TermsOfUseUrl = "http://www.gamestudio.example/terms-of-use/";
    public static string PrivacyPolicyUrl = "http://www.gamestudio.example/privacy-policy/";
    public static string AutoRenewableSubscriptionPageUrl = "https://www.gamestudio.example/auto-renewable-subscription-dictator-android/";
}
