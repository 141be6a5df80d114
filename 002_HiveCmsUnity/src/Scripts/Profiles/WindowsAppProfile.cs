/// <summary>
/// Abstract base for Windows app profiles; it adds no members.
/// </summary>
public abstract class WindowsAppProfile : AppProfile
{
}
