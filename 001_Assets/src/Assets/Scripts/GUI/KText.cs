/*
 * Wraps a TextLabel added to the same game object. Settings given before Load are kept in fields
 * and copied into the label by Load. After Load, each setter also writes straight to the label,
 * and a new text or width makes the label measure itself again.
 */
using UnityEngine;

/// <summary>
/// A text widget: shows Text on the TextLabel of its own game object.
/// </summary>
public class KText : KGUI
{
	private string _text = string.Empty;
	private float _maxWidth;
	public string FontPath = string.Empty;
	public int FontSize = 36;
	public TextLabel.HorizontalAlignment HorizontalAlignment;
	public TextLabel.VerticalAlignment VerticalAlignment;

	public TextLabel Label { get; private set; }

	public string Text
	{
		// Before Load this reads the kept field; after Load it reads the label's own text.
		get { return Label == null ? _text : Label.Text; }
		set
		{
			_text = value;
			if (Label != null)
			{
				Label.Text = value;
				Label.Update();
			}
		}
	}

	public float MaxWidth
	{
		get { return _maxWidth; }
		set
		{
			_maxWidth = value;
			if (Label != null)
			{
				Label.MaxWidth = value;
				Label.Update();
			}
		}
	}

	public override Color Color
	{
		get { return base.Color; }
		set
		{
			base.Color = value;
			if (Label != null)
			{
				Label.Color = value;
			}
		}
	}

	public override int SortingOrder
	{
		get { return base.SortingOrder; }
		set
		{
			base.SortingOrder = value;
			if (Label != null)
			{
				Label.SortingOrder = value;
			}
		}
	}

	public override Vector2 Size
	{
		// Stays zero until Load, because the size comes only from the label's measurement.
		get { return Label == null ? Vector2.zero : Label.Size; }
	}

	public override void Load()
	{
		// A second Load reuses the existing label instead of adding another component.
		if (Label == null)
		{
			Label = gameObject.AddComponent<TextLabel>();
		}
		Label.Font = Resources.Load<Font>(FontPath);
		Label.FontSize = FontSize;
		Label.Color = _color;
		Label.SortingOrder = SortingOrder;
		Label.MaxWidth = _maxWidth;
		Label.Text = _text;
		// Measuring once after all settings are copied makes Size right as soon as Load returns.
		Label.Update();
		base.Load();
	}
}
