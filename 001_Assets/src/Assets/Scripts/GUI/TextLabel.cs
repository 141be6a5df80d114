using UnityEngine;

/// <summary>
/// The text component behind KText: holds the shown text and measures it (Update after changes).
/// </summary>
public class TextLabel : MonoBehaviour
{
	public enum HorizontalAlignment
	{
		Left,
		Center,
		Right
	}

	public enum VerticalAlignment
	{
		Top,
		Center,
		Bottom
	}

	public string Text = string.Empty;
	public Font Font;
	public int FontSize = 36;
	public Color Color = Color.white;
	public float SpacingX;
	public float SpacingY;
	public float MaxWidth;
	public int SortingOrder;

	public Vector2 Size { get; private set; }

	/// <summary>
	/// Measures the text: half the font size per letter, lines wrapped at MaxWidth when it is set.
	/// </summary>
	public void Update()
	{
		float letter = FontSize * 0.5f + SpacingX, width = 0;
		int lines = 0;
		foreach (var line in (Text ?? string.Empty).Split('\n'))
		{
			float w = line.Length * letter;
			if (MaxWidth > 0 && w > MaxWidth)
			{
				lines += Mathf.CeilToInt(w / MaxWidth);
				w = MaxWidth;
			}
			else
			{
				lines++;
			}
			width = Mathf.Max(width, w);
		}
		Size = new Vector2(width, lines * (FontSize + SpacingY));
	}
}
