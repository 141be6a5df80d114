/// <summary>
/// Shared constant holding the path string of the gameplay atlas.
/// </summary>
public static class Utility
{
	public const string ATLAS = "Atlases/Gameplay/Gameplay";
}
