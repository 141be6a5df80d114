using UnityEngine;

/// <summary>
/// A button drawn as an atlas sprite (a tk2dSprite on its own game object), tinted by state.
/// </summary>
public class KSpriteButton : KButton
{
	public string CollectionPath;
	public string NormalSpritePath;
	public Color NormalColor = Color.white;
	public Color PressedColor = new Color(0.8f, 0.8f, 0.8f);
	public Color DisabledColor = new Color(0.5f, 0.5f, 0.5f);
	protected tk2dBaseSprite _sprite;

	public override Vector2 Size
	{
		get { return _sprite == null ? Vector2.zero : (Vector2)_sprite.GetBounds().size; }
	}

	public override Color Color
	{
		get { return _sprite == null ? base.Color : _sprite.color; }
		set
		{
			base.Color = value;
			if (_sprite != null)
			{
				_sprite.color = value;
			}
		}
	}

	public override int SortingOrder
	{
		get { return base.SortingOrder; }
		set
		{
			base.SortingOrder = value;
			if (_sprite != null)
			{
				_sprite.SortingOrder = value;
			}
		}
	}

	/// <summary>
	/// Also shows the state: the sprite is set again from NormalSpritePath and tinted.
	/// </summary>
	public override States State
	{
		get { return base.State; }
		set
		{
			base.State = value;
			if (_sprite != null)
			{
				_sprite.SetSprite(NormalSpritePath);
				var color = value == States.Pressed ? PressedColor : (value == States.Disabled ? DisabledColor : NormalColor);
				color.a *= _sprite.color.a;
				_sprite.color = color;
			}
		}
	}

	public override void Load()
	{
		LoadSprite();
		base.Load();
	}

	protected virtual void LoadSprite()
	{
		_sprite = gameObject.AddComponent<tk2dSprite>();
		_sprite.SetSprite(Resources.Load<tk2dSpriteCollectionData>(CollectionPath), NormalSpritePath);
		_sprite.SortingOrder = SortingOrder;
		_sprite.color = NormalColor;
	}
}
