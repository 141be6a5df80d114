/*
 * Named colors for the game's interface and effects, shared as static fields so that every screen
 * reads the same values. Each color is built once, when the class is first used. Components are
 * Unity floats from 0 to 1. Entries made with three arguments are fully opaque, and only a few
 * entries set a lower alpha for see-through layers.
 */
using UnityEngine;

/// <summary>
/// The fields are static readonly rather than const because Color is a struct, and C# allows const
/// only for built-in primitive types, strings and enums.
/// </summary>
public static class Palette
{
    /// <summary>
    /// White with zero alpha; blending from Color.white toward it changes only the alpha, so the
    /// visible hue stays white during a fade.
    /// </summary>
    public static readonly Color WhiteTransparent = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    /// <summary>
    /// Unity's three-argument Color constructor sets alpha to 1, so this and every other
    /// three-value entry is opaque.
    /// </summary>
    public static readonly Color DarkBack = new Color(0.18f, 0.188f, 0.212f);
    public static readonly Color DialogBack = new Color(0.141f, 0.149f, 0.176f);
    /// <summary>
    /// Holds the same RGB values as DialogBack but is a separate field, so changing one does not
    /// change the other.
    /// </summary>
    public static readonly Color RoundButton = new Color(0.141f, 0.149f, 0.176f);
    public static readonly Color ButtonDark = new Color(0.106f, 0.114f, 0.145f);
    /// <summary>
    /// A caller that reads a field gets a copy of the struct, so changing that copy's alpha leaves
    /// the palette entry as it is.
    /// </summary>
    public static readonly Color ButtonBlue = new Color(0.337f, 0.867f, 1f);
    public static readonly Color ButtonsGray = new Color(0.576f, 0.659f, 0.698f);
    public static readonly Color ButtonRed = new Color(0.831f, 0f, 0.137f);
    public static readonly Color ButtonGreen = new Color(0.129f, 0.565f, 0.231f);

    public static readonly Color Red = new Color(1f, 0.227f, 0.227f);
    public static readonly Color FactionsShadow = new Color(0.094f, 0.098f, 0.114f);
    public static readonly Color WarningRed = new Color(0.906f, 0.098f, 0.173f);
    public static readonly Color HighlightRed = new Color(0.863f, 0.192f, 0.286f);
    public static readonly Color DarkRed = new Color(0.784f, 0.149f, 0.239f);
    public static readonly Color GreenLight = new Color(0.314f, 0.937f, 0.212f);
    public static readonly Color Green = new Color(0.161f, 0.62f, 0.086f);
    public static readonly Color TextGold = new Color(1f, 0.706f, 0f);
    public static readonly Color TextGray = new Color(0.494f, 0.494f, 0.494f);
    public static readonly Color GrayLight = new Color(0.608f, 0.627f, 0.694f);
    public static readonly Color Gray = new Color(0.467f, 0.49f, 0.553f);
    public static readonly Color GrayMid = new Color(0.459f, 0.459f, 0.459f);
    public static readonly Color GrayDark = new Color(0.22f, 0.278f, 0.294f);
    public static readonly Color BombRed = new Color(1f, 0.278f, 0.247f);
    public static readonly Color StuffRed = new Color(0.851f, 0.176f, 0.145f);
    public static readonly Color PassionBlue = new Color(0.02f, 0.667f, 0.906f);
    public static readonly Color PassionGreen = new Color(0.02f, 0.906f, 0.647f);
    public static readonly Color RedSmokeDark = new Color(0.667f, 0f, 0f);
    /// <summary>
    /// Alpha 0.278 lets the scene show through about 72 percent; Fog below uses the same alpha with
    /// a bluer tint.
    /// </summary>
    public static readonly Color PlagueFog = new Color(0.663f, 0.741f, 0f, 0.278f);
    public static readonly Color Fog = new Color(0.569f, 0.675f, 0.757f, 0.278f);
    public static readonly Color BombsShadows = new Color(0.122f, 0.125f, 0.153f);
    public static readonly Color CataclysmRedDark = new Color(0.784f, 0.012f, 0.012f);
    public static readonly Color CataclysmRed = new Color(1f, 0.188f, 0.188f);
    public static readonly Color BuyPurple = new Color(0.573f, 0.098f, 0.796f);
    public static readonly Color BuyGreen = new Color(0f, 0.494f, 0.208f);
    /// <summary>
    /// Holds the same values as GrayDark, and the two can be changed independently.
    /// </summary>
    public static readonly Color CloseGray = new Color(0.22f, 0.278f, 0.294f);
    public static readonly Color Teal = new Color(0.18f, 0.812f, 0.851f);
    public static readonly Color TealLight = new Color(0.522f, 1f, 0.816f);
    public static readonly Color Darkness = new Color(0.173f, 0.173f, 0.173f);
    public static readonly Color Facebook = new Color(0.149f, 0.212f, 0.82f);
    public static readonly Color Orange = new Color(1f, 0.641f, 0f);
    /// <summary>
    /// Alpha 0.6 is more opaque than the fog colors but still lets the scene show through.
    /// </summary>
    public static readonly Color CataclysmRain = new Color(0.847f, 0.941f, 1f, 0.6f);
    public static readonly Color AlmostBlack = new Color(0.149f, 0.149f, 0.149f);
    /// <summary>
    /// MoneyGreen and VungleGreen are distinct greens; pick by field name and not by value, because
    /// several fields sit close in hue.
    /// </summary>
    public static readonly Color MoneyGreen = new Color(0.553f, 0.871f, 0f);
    public static readonly Color VungleGreen = new Color(0.306f, 0.616f, 0.027f);
    public static readonly Color SoftRed = new Color(1f, 0.078f, 0.235f);
    public static readonly Color DarkBlue = new Color(0.059f, 0.282f, 0.741f);
    public static readonly Color HlYellow = new Color(1f, 0.824f, 0f);
    public static readonly Color FriendsBack = new Color(0.251f, 0.263f, 0.298f);
    public static readonly Color GreenConsul = new Color(0.047f, 0.624f, 0.333f);
    public static readonly Color QuestRed = new Color(0.902f, 0.094f, 0.173f);
    public static readonly Color Yellow = new Color(0.89f, 1f, 0.141f);
    public static readonly Color StoreButtonGreen= new Color(0.635f, 1f, 0f);
    public static readonly Color StoreButtonRed = new Color(1f, 0.286f, 0.231f);
    public static readonly Color Violet = new Color(0.514f, 0.224f, 0.871f);
    public static readonly Color MMGreen = new Color(0.404f, 0.863f, 0.157f);
    public static readonly Color VipBack = new Color(0.482f, 0.133f, 0.478f);
    public static readonly Color VipHighlight = new Color(0.4f, 0.071f, 0.396f);
    /// <summary>
    /// The VIP entries are grouped together, so a VIP restyle only needs changes in this block.
    /// </summary>
    public static readonly Color VipYellow = new Color(1f, 0.988f, 0f);
    public static readonly Color VipText = new Color(0.945f, 0.537f, 0.008f);
    public static readonly Color VipBlue = new Color(0.075f, 0.722f, 0.882f);
    public static readonly Color RewardedVideo = new Color(0.855f, 0.51f, 0.886f);
    public static readonly Color Cloud = new Color(0.965f, 0.965f, 0.929f);

}
