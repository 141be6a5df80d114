/*
 * Adds and configures a RadialGradient background only once, either from Awake or from the first
 * read of Grad, whichever comes first. After that, the first line of Init makes every later call
 * return at once.
 */
using UnityEngine;

public class GradientBack : MonoBehaviour
{
	private RadialGradient _grad;

	public RadialGradient Grad {
		get {
			Init();
			return _grad;
		}
	}
    void Awake()
    {
		Init();
    }

	void Init()
	{
		if (_grad != null) {
			return;
		}
		
		// The gradient is a square as wide as the screen, so raising it by half of (height −
		// width) shifts it to the vertical middle; z 110 keeps it behind nearer content.
		transform.localPosition = DScreen.ZeroPoint + new Vector3(0, (DScreen.Size.y - DScreen.Size.x) * 0.5f, 110);
		_grad = gameObject.AddComponent<RadialGradient>();
		_grad.ContentSize = new Vector2(DScreen.Size.x, DScreen.Size.x);
		_grad.Color1 = Palette.DarkBack;
		_grad.Color2 = new Color(0.22f, 0.365f, 0.388f);
		_grad.Proportional = false;
		_grad.Opacity = 0.2f;
		_grad.UvShift = 0f;
		_grad.UvSpread = 0f;
		_grad.Load();
    }
}
