/// <summary>
/// App profile for iOS; it adds no members to AppProfile.
/// </summary>
public class IosAppProfile : AppProfile
{
}
