/*
 * Base HUD counter pairing an icon with a number label; subclasses call a parameterised Load,
 * since the parameterless one throws.
 */
using UnityEngine;

public class Counter : KGUI
{
	public const int OFFSET = 10;

	protected KCounterText _text;
    public KSprite Icon;

	public override void Load ()
	{
		throw new System.NotSupportedException("Loading Counter without parameters doesn't supported!");
	}
	
	public void Load<T>(Color textColor, string iconName) where T : MonoBehaviour
	{
		// int.MinValue marks that no count is given, which selects the left-aligned layout below;
		// the T component is attached to the text object.
		Load (textColor, iconName, int.MinValue);
        _text.gameObject.AddComponent<T>();
	}

    public void Load(Color textColor, string iconName, int count)
    {
        _text = new GameObject ("Text").AddComponent<KCounterText> ();
        _text.transform.parent = transform;
        _text.FontPath = "Fonts/PT_Sans-Regular";
        _text.FontSize = 40;
        _text.Color = textColor;
        _text.Text = Help.FormatMoney(count);
        _text.Load ();

        Icon = new GameObject ("Icon").AddComponent<KSprite> ();
        Icon.transform.parent = gameObject.transform;
        Icon.Load ("Atlases/Gameplay/Gameplay", iconName);

        // With a count, text and icon are placed around the centre, each shifted by half the
        // other's size plus 10. Without one, the text starts at the origin aligned left, with the
        // icon 10 units to its left.
        if (count != int.MinValue) {
            _text.transform.localPosition = new Vector3 (Icon.Size.x * 0.5f + 10, 6, 0);
            Icon.transform.localPosition = new Vector3 (_text.Size.x * -0.5f - 10, 0, 0);
        } else {
            _text.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
            _text.transform.localPosition = new Vector3 (0, 6, 0);
            Icon.transform.localPosition = new Vector3 (Icon.Size.x * -0.5f - 10, 0, 0);
        }

        base.Load ();
    }

	override public Color Color
	{
		get{return _text.Color;}
		set{
            // Only alpha is taken from the value, so text and icon keep their own colours.
            _text.Color = new Color(_text.Color.r, _text.Color.g, _text.Color.b, value.a);
            Icon.Color = new Color(Icon.Color.r, Icon.Color.g, Icon.Color.b, value.a);
		}
	}
}
