/*
 * Atlas sprite backed by a tk2dSlicedSprite; Size is stored first so that AddSprite can apply it
 * when Load later creates the sprite.
 */
using UnityEngine;

/// <summary>
/// A nine-sliced atlas sprite whose Size is its dimensions.
/// </summary>
public class KSlicedSprite : KSprite
{
	public override Vector2 Size
	{
		get { return _size; }
		set
		{
			_size = value;
			if (Sprite != null)
			{
				((tk2dSlicedSprite)Sprite).dimensions = value;
			}
		}
	}

	/// <summary>
	/// Needs the sprite that Load creates; before that, Sprite is null.
	/// </summary>
	public void SetBorder(float left, float bottom, float right, float top)
	{
		((tk2dSlicedSprite)Sprite).SetBorder(left, bottom, right, top);
	}

	protected override tk2dBaseSprite AddSprite()
	{
		var sprite = gameObject.AddComponent<tk2dSlicedSprite>();
		sprite.dimensions = _size;
		return sprite;
	}
}
