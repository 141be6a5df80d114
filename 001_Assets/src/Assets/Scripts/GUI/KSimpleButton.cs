/*
 * Button whose background is a child KSlicedSprite created in Load. Size, Color and State are
 * stored on the button until that sprite exists and are passed to it afterwards. Subclasses change
 * the background art by overriding LoadSprite.
 */
using UnityEngine;

/// <summary>
/// A rectangle button with a label: a sliced "Rect" sprite tinted by state.
/// </summary>
public class KSimpleButton : KButton
{
	public static readonly Vector2 DEFAULT_SIZE = new Vector2(300, 80);
	public Color NormalColor = Color.white;
	public Color PressedColor = new Color(0.8f, 0.8f, 0.8f);
	protected KSlicedSprite _sprite;

	public override Vector2 Size
	{
		get { return _size; }
		set
		{
			_size = value;
			if (_sprite != null)
			{
				_sprite.Size = value;
			}
		}
	}

	public override Color Color
	{
		get { return _sprite == null ? base.Color : _sprite.Color; }
		set
		{
			base.Color = value;
			if (_sprite != null)
			{
				_sprite.Color = value;
			}
		}
	}

	public override States State
	{
		get { return base.State; }
		set
		{
			// Before Load there is no sprite to tint, so only the state is stored.
			if (_sprite == null)
			{
				_state = value;
				return;
			}
			base.State = value;
			var color = value == States.Pressed ? PressedColor : NormalColor;
			// Keeps the current alpha: pressed grey on a sprite at alpha 0.5 gives (0.8, 0.8, 0.8,
			// 0.5).
			color.a *= _sprite.Color.a;
			_sprite.Color = color;
		}
	}

	public override void Load()
	{
		// A zero size means none was set, so the default 300×80 is used.
		if (_size == Vector2.zero)
		{
			_size = DEFAULT_SIZE;
		}
		_sprite = new GameObject("Back").AddComponent<KSlicedSprite>();
		_sprite.transform.parent = transform;
		_sprite.transform.localPosition = Vector3.zero;
		_sprite.gameObject.layer = Layer;
		_sprite.SortingOrder = SortingOrder;
		_sprite.Color = NormalColor;
		LoadSprite();
		_sprite.Size = _size;
		base.Load();
	}

	protected virtual void LoadSprite()
	{
		_sprite.Load(Utility.ATLAS, "Rect");
	}
}
