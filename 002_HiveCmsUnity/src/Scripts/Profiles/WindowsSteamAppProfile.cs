/// <summary>
/// Windows app profile for Steam builds; it adds no members.
/// </summary>
public class WindowsSteamAppProfile : WindowsAppProfile
{
}
