using Alpha;
using UnityEngine;

/// <summary>
/// A radial gradient shade from Color1 (centre) to Color2; its colour's alpha is the Opacity.
/// </summary>
public class RadialGradient : KGUI
{
	public Vector2 ContentSize;
	public Color Color1;
	public Color Color2;
	public bool Proportional;
	public float UvShift;
	public float UvSpread;

	public float Opacity
	{
		get { return _color.a; }
		set { _color.a = value; }
	}

	public override void Load()
	{
		UpdateView(false);
		base.Load();
	}

	public void UpdateView(bool colorsOnly)
	{
		if (!colorsOnly)
		{
			_size = ContentSize;
		}
	}

	/// <summary>
	/// Moves the gradient's centre shift.
	/// </summary>
	public class ActionUvShiftTo : ActionInterval
	{
		private readonly float _to;
		private float _from;

		public ActionUvShiftTo(float uvShift, float duration) : base(duration)
		{
			_to = uvShift;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_from = ((RadialGradient)target).UvShift;
		}

		public override void Update(float t)
		{
			((RadialGradient)Target).UvShift = Mathf.Lerp(_from, _to, t);
		}
	}
}
