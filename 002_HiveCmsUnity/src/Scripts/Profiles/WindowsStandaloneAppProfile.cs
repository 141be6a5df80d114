/// <summary>
/// Windows app profile for standalone builds; it adds no members.
/// </summary>
public class WindowsStandaloneAppProfile : WindowsAppProfile
{
}
