/// <summary>
/// Abstract base for Android app profiles; it adds no members.
/// </summary>
public abstract class AndroidAppProfile : AppProfile
{
}
