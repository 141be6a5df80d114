/*
 * Turns counter that, on IncreaseEffect, pulses its scale and sends a temporary copy sliding 20
 * units right as it fades, destroying it afterwards.
 */
using UnityEngine;
using Alpha;

public class TurnsCounter : Counter
{
    public override void Load ()
    {
        Load<TurnsUpdater> (Color.white, "TurnsIcon");
    }

    public void IncreaseEffect()
    {
        // Scales by 0.2 over 0.5 seconds, then eases back to scale 1 over another 0.5 seconds.
        RunAction(new ActionSequence(new ActionScaleBy(0.2f, 0.5f), new ActionEaseExponentialOut(new ActionScaleTo(1f, 0.5f))));

        var  labelOffset = new GameObject("TurnsEffect").AddComponent<TurnsCounter>();
        labelOffset.transform.parent  = gameObject.transform;
        labelOffset.transform.position = transform.position;
        labelOffset.Load();
        labelOffset.RunAction(new ActionPositionBy(20, 0,0, 0.5f));
        Animations.FadeOnCam(labelOffset, 0, () =>
                             {
                                 Destroy(labelOffset.gameObject);
                             });
        // A medium haptic pulse accompanies the visual effect.
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Medium);
    }

	override public Color Color
	{
		get{return _text.Color;}
		set{
            _text.Color = Help.SetOpacity(_text.Color, value.a);
            Icon.Color = Help.SetOpacity(Icon.Color, value.a);
		}
	}
}
