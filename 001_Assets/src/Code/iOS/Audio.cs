/// <summary>
/// Holds the resource path of the flip sound effect.
/// </summary>
public static class Audio
{
    public const string FlipSfx = "Audio/SFX/ui_flip";
}
