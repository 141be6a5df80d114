// Stands in for 2D Toolkit's tk2dSlicedSprite (plain stand-in): a placeholder sprite stretched to its dimensions (pixels).
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Anchor anchor;
	public Vector2 dimensions = new Vector2(SpriteSize, SpriteSize);

	/// <summary>
	/// Empty in this stub; the borders are ignored.
	/// </summary>
	public void SetBorder(float left, float bottom, float right, float top)
	{
	}

	protected override Vector2 PixelSize
	{
		get { return dimensions; }
	}
}
