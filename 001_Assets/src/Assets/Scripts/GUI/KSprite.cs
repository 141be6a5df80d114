using UnityEngine;

/// <summary>
/// A sprite from a 2D Toolkit atlas (a tk2dSprite on its own game object).
/// </summary>
public class KSprite : KGUI
{
	private string _spriteName;

	public tk2dBaseSprite Sprite { get; private set; }

	public string SpriteName
	{
		get { return _spriteName; }
		set
		{
			_spriteName = value;
			Sprite.SetSprite(value);
		}
	}

	public override Color Color
	{
		get { return base.Color; }
		set
		{
			base.Color = value;
			if (Sprite != null)
			{
				Sprite.color = value;
			}
		}
	}

	public override int SortingOrder
	{
		get { return base.SortingOrder; }
		set
		{
			base.SortingOrder = value;
			if (Sprite != null)
			{
				Sprite.SortingOrder = value;
			}
		}
	}

	public override Vector2 Size
	{
		get { return Sprite == null ? Vector2.zero : (Vector2)Sprite.GetBounds().size; }
		set { base.Size = value; }
	}

	public void Load(string collectionPath, string spriteName)
	{
		if (Sprite == null)
		{
			Sprite = AddSprite();
		}
		_spriteName = spriteName;
		Sprite.SetSprite(Resources.Load<tk2dSpriteCollectionData>(collectionPath), spriteName);
		Sprite.color = _color;
		Sprite.SortingOrder = SortingOrder;
		base.Load();
	}

	/// <summary>
	/// Scales the sprite inside the widget, leaving the transform (and children) alone.
	/// </summary>
	public void SetInnerScale(float x, float y)
	{
		Sprite.scale = new Vector3(x, y, 1);
	}

	protected virtual tk2dBaseSprite AddSprite()
	{
		return gameObject.AddComponent<tk2dSprite>();
	}
}
