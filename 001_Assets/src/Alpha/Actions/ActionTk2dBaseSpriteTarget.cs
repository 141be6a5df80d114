using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Action target for a 2D Toolkit sprite; spriteScale scales the sprite itself instead of its transform.
	/// </summary>
	public class ActionTk2dBaseSpriteTarget : ActionTransformTarget
	{
		private readonly tk2dBaseSprite _sprite;
		private readonly bool _spriteScale;

		public ActionTk2dBaseSpriteTarget(tk2dBaseSprite sprite, bool localMode = false, bool spriteScale = false) : base(sprite.transform, localMode)
		{
			_sprite = sprite;
			_spriteScale = spriteScale;
		}

		public override Color Color
		{
			get { return _sprite.color; }
			set { _sprite.color = value; }
		}

		public override Vector3 Scale
		{
			get { return _spriteScale ? _sprite.scale : base.Scale; }
			set
			{
				if (_spriteScale)
				{
					_sprite.scale = value;
				}
				else
				{
					base.Scale = value;
				}
			}
		}
	}
}
