/*
 * Centred white text label, limited to 90% of the reference screen width, that fades in from
 * transparent over 0.5 seconds when loaded and fades out over 0.3 seconds on AnimateOut.
 */
using UnityEngine;

public class ConsulHeader : KText
{
	public override void Load ()
	{
		FontPath = "Fonts/PT_Sans-Regular";
		HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
		VerticalAlignment = TextLabel.VerticalAlignment.Bottom;
		FontSize = 34;
		MaxWidth = DScreen.RefSize.x * 0.9f;
        base.Color = Color.white;
		base.Load ();
		
        AnimateIn ();
	}

	private void AnimateIn()
	{
		Color = new Color(0,0,0,0);
		RunAction(new Alpha.ActionColorTo(Color.white, 0.5f));
	}

	public void AnimateOut()
	{
		RunAction(new Alpha.ActionColorTo(new Color(0,0,0,0), 0.3f));
	}
}
