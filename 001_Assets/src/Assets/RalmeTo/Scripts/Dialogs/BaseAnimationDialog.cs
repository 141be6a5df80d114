/*
 * Animates a dialog made of a background sprite and a set of child targets. On opening, the
 * background flips in first, then each target flips in after it with a stagger. On closing, the
 * targets flip out on a reverse stagger before the background closes. The bool stored with each
 * target picks its flip axis, and the base Dialog animation runs only after the last step
 * finishes.
 */
using System.Collections.Generic;
using System.Linq;
using Alpha;
using UnityEngine;

public class BaseAnimationDialog : Dialog
{
    protected KSlicedSprite _back;
    protected StackPanel _panel;
    /// <summary>
    /// True entries flip vertically and start with zero X scale; false entries flip horizontally
    /// and start with zero Y scale.
    /// </summary>
    protected Dictionary<IActionTarget, bool> _targets;

    public BaseAnimationDialog() : base() { }
    
    public override void AnimateIn ()
    {
        
		if (openSfx == null)
		    openSfx = SoundManager.Instance.GetClip("Audio/SFX/window_open");
        SoundManager.Instance.PlaySfx(openSfx, true);
        foreach (var act in _targets)
        {
            if (act.Value)
                act.Key.Scale = new Vector3(0, 1, 1);
            else
                act.Key.Scale = new Vector3(1, 0, 1);
        }
        Animations.VerticalFlipIn(_back, null, () => {
            float delay = 0;
            float step = 0.1f;
            // Targets start 0.1 s apart in enumeration order; only the last one carries the
            // callback that runs base.AnimateIn, so that call needs at least one target.
            for (int i = 0; i < _targets.Count; ++i)
            {
                if (_targets.ElementAt(i).Value)
                {
                    if (i == _targets.Count - 1)
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, () => base.AnimateIn(), 1.0f, 0.3f);
                    else
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, null, 1.0f, 0.3f);
                }
                else
                {
                    if (i == _targets.Count - 1)
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay, () => base.AnimateIn());
                    else
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay);
                }
                delay += step;
            }
        },1.0f, 0.3f);
    }
    
    public override void AnimateOut (CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        SceneController.Instance.TouchEnabled = false;
		if (closeSfx == null)
			closeSfx = SoundManager.Instance.GetClip("Audio/SFX/window_close");
        float timeStep = 0.1f;
        // Delays count down so later targets leave first: with three targets they are 0.3, 0.2 and
        // 0.1 s, and the background then closes at 0.3 s with the close sound before
        // base.AnimateOut runs.
        float delay = _targets.Count * timeStep;
        foreach (var act in _targets)
        {
            if (act.Value)
                Animations.VerticalFlipOut(act.Key, delay, null, null, 0.3f);
            else
                Animations.HorizontalFlipOut(act.Key, delay);
            delay -= timeStep;
        }
        delay = _targets.Count * timeStep;
        Animations.VerticalFlipOut(_back, delay, closeSfx, () => base.AnimateOut(afterClose), 0.3f);
    }
}
