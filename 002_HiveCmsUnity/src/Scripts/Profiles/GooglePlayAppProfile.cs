public class GooglePlayAppProfile : AndroidAppProfile
{
    // Store page of an application; {0} is its package name. Comes with the profile's settings.
    public string StorePageUrl;

    public override string GetApplicationPageUrl(AppUrlType urlType = AppUrlType.PlatformDefault,
        string storeIdentifier = null)
    {
        return string.Format(StorePageUrl, storeIdentifier ?? BundleId);
    }

    // Google Play takes reviews on the store page itself.
    public override string GetApplicationReviewPageUrl(AppUrlType urlType = AppUrlType.PlatformDefault,
        string storeIdentifier = null)
    {
        return GetApplicationPageUrl(urlType, storeIdentifier);
    }
}
