/*
 * Extension methods on IActionTarget that build tween animations from composable actions: delays,
 * eased scale, position, rotation and color tweens, unions that run in parallel, and function-call
 * steps. Most methods start one or more ActionSequences on the target at once, so parallel tracks
 * begin after the same delay and callbacks fire when their sequence reaches them. Many methods
 * first snap the target to a starting state, such as transparent, scaled or offset, and then tween
 * it back toward its original or a fixed value. The flip helpers chain a folding half and an
 * unfolding half through the folding half's callback.
 */
using Alpha;
using UnityEngine;
    /// <summary>
    /// Assets animations
    /// </summary>
    public static class Animations
    {
        #region Cards

        /// <summary>
        /// Анимация активации карточки
        /// </summary>
        public static void CardFlip(this IActionTarget target, float delay = 0, System.Action callBack = null, System.Action action = null)
        {
			// Three parallel tracks start after the same delay: a fade to transparent, a move to
			// 75 units above screen center, and a two-stage scale. The scale folds x to 0 in 0.35
			// s, calls action while edge-on, then grows to 1.5 in 0.35 s and calls callBack, so
			// callBack fires at about delay + 0.7 s.
			target.RunAction(new ActionSequence(
				new ActionDelay(delay),
				new ActionEaseExponentialIn(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0), 0.7f))));
			target.RunAction(new ActionSequence(
				new ActionDelay(delay),
				new ActionEaseExponentialInOut(new ActionPositionTo(DScreen.Center + new Vector3(0, (100 - 25), 0), 0.7f))));
			target.RunAction(new ActionSequence(
				new ActionDelay(delay),
				new ActionEaseExponentialIn(new ActionScaleTo(new Vector3(0, 1.25f, 1.25f), 0.35f, Axes.All)),
				new ActionCallFunc((arg) =>
				{
					if (action != null)
						action();
				}), 
				new ActionEaseExponentialOut(new ActionScaleTo(new Vector3(1.5f, 1.5f, 1.5f), 0.35f, Axes.All)), 
				new ActionCallFunc((arg) =>
				{
					if (callBack != null)
						callBack();
				})));
        }

        /// <summary>
        /// Анимация карточки снизу вверх
        /// </summary>
        public static void HatsUp(this IActionTarget target, float delay = 0, System.Action callback = null)
        {
            // The target snaps to an offset pose that the union below reverses (rotate +45, move
            // up 70), and it stays transparent through the delay.
            target.Color = target.Color.SetOpacity(0);
            target.Rotation = target.Rotation.Translate(0, 0, -45f);
            target.Position = target.Position.Translate(0, -70, 0);

            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseExponentialOut(
                    new ActionUnion(
                        new ActionRotateBy(new Vector3(0, 0, 45f), 0.7f),
                        new ActionOpacityTo(1, 0.7f),
                        new ActionPositionBy(0, 70, 0, 0.7f))),
                new ActionCallFunc((arg) =>
                {
                    if (callback != null)
                        callback();
                })));
        }

        #endregion

        #region Vertical stuff

        public static void VerticalFlip(this IActionTarget target, float delay = 0, System.Action action = null, System.Action callback = null, float scale = 1, float duration = 0.60f)
        {
            // The duration is split between the two halves; the default 0.6 gives 0.3 s to fold
            // and 0.3 s to unfold.
            duration *= 0.5f;
            // The fold plays the flip sound; action runs while the target is edge-on, then the
            // unfold starts with no delay and ends with callback.
            target.VerticalFlipOut(delay, SoundManager.Instance.GetClip(Audio.FlipSfx), () =>
            {
                if (action != null)
                    action();

                target.VerticalFlipIn(0, callback, scale, duration);
            }, duration);
        }

        public static void VerticalFlipIn(this IActionTarget target, float? delay = null, System.Action callBack = null, float scale = 1, float duration = 0.3f)
        {
            // x snaps to 0 and then opens back to uniform scale.
            target.Scale = new Vector3(0, scale, scale);
            // A null delay picks a random start between 0 and 0.3 s so several targets stagger;
            // pass 0 for no delay.
            target.RunAction(new ActionSequence(
                new ActionDelay(delay.HasValue ? delay.Value : Random.Range(0.0f, 0.3f)),
                new ActionEaseExponentialOut(
                    new ActionScaleTo(new Vector3(scale, scale, scale), duration, Axes.All)),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        public static void VerticalFlipOut(this IActionTarget target, float? delay = null, AudioClip sound = null, System.Action callBack = null, float duration = 0.3f)
        {
            // The current y scale is kept so that only x collapses; a null delay picks a random
            // start between 0 and 0.5 s.
            var scale = target.Scale.y;
            target.RunAction(new ActionSequence(
                new ActionDelay(delay.HasValue ? delay.Value : Random.Range(0.0f, 0.5f)),
                new ActionCallFunc((arg) =>
                {
                    // The sound plays after the delay, as the fold begins.
                    if (sound != null)
                        SoundManager.Instance.PlaySfx(sound, false);
                }),
                new ActionEaseExponentialIn(
                    new ActionScaleTo(new Vector3(0, scale, scale), duration, Axes.All)),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        #endregion

        #region Horizontal stuff

        public static void HorizontalFlipIn(this IActionTarget target, float delay = 0, System.Action callBack = null, float scale = 1f)
        {
            // y snaps to 0 and opens to uniform scale over a fixed 0.3 s.
            target.Scale = new Vector3(scale, 0, scale);
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseExponentialOut(
                    new ActionScaleTo(new Vector3(scale, scale, scale), 0.3f, Axes.All)),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        public static void HorizontalFlipOut(this IActionTarget target, float delay = 0, System.Action callBack = null)
        {
            // Folds to (1, 0, 1) whatever the current scale, so x and z end at 1.
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseExponentialIn(
                    new ActionScaleTo(new Vector3(1, 0, 1), 0.3f, Axes.All)),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        public static void HorizontalFlip(this IActionTarget target, System.Action action = null, float scaleTo = 1f)
        {
            // action runs while the target is folded, then it unfolds to scaleTo; this overload
            // has no completion callback.
            target.HorizontalFlipOut(0, () =>
            {
                if (action != null)
                    action();
                target.HorizontalFlipIn(0.0f, null, scaleTo);
            });
        }

        public static void HorizontalFlip(this IActionTarget target, float delay, System.Action action = null, System.Action callback = null)
        {
            target.HorizontalFlipOut(delay, () =>
            {
                if (action != null)
                    action();

                // This overload always reopens at scale 1 and passes callback to the unfolding
                // half.
                target.HorizontalFlipIn(0.0f, callback, 1.0f);
            });
        }

        #endregion

        public static void Stamp(this IActionTarget target, System.Action callBack = null)
        {
            // The target starts transparent at 1.5 scale and settles to full opacity at scale 1
            // over 0.7 s.
            target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0);
            target.Scale = new Vector3(1.5f, 1.5f, 1.5f);
            target.RunAction(new ActionSequence(
                new ActionEaseExponentialIn(
                    new ActionUnion(
                        new ActionScaleTo(new Vector3(1, 1, 1), 0.7f, Axes.All),
                        new ActionOpacityTo(1f, 0.7f))),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        public static void Void(this IActionTarget target, float delay = 0, System.Action action = null, System.Action callBack = null)
        {
            // Two parallel tracks start after the delay: a back-eased shrink to zero over 0.4 s,
            // and a 0.4 s fade to transparent with action before it and callBack after it. The
            // target is left at scale 0 and alpha 0.
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseBackIn(new ActionScaleTo(0, 0.4f, Axes.All))));
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionCallFunc(arg =>
                {
                    if (action != null)
                        action();
                }),
                new ActionEaseExponentialIn(
                    new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0), 0.4f)),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        public static void ShadeVoid(this IActionTarget target, Color color, float delay = 0, System.Action action = null)
        {
            // After vanishing, the target is reset to scale 1 and transparent white, then tweened
            // to color over 0.2 s, so it reappears in place with that tint.
            target.Void(delay, action, () =>
            {
                target.Scale = new Vector3(1, 1, 1);
                target.Color = new Color(1.0f, 1.0f, 1.0f, 0);
                target.ApplyColor(color);
            });
        }

        /// <summary>
        /// Призрачное прояснение
        /// </summary>
        public static Action ApplyColor(this IActionTarget target, Color color, float delay = 0, System.Action action = null,
            System.Action callback = null)
        {
            // The sequence is returned after it is started, so callers keep a handle to it; action
            // fires after the delay, and callback fires after the 0.2 s color tween.
            var act = new ActionSequence(
                new ActionDelay(delay),
                new ActionCallFunc(arg =>
                {
                    if (action != null)
                        action();
                }),
                new ActionColorTo(color, 0.2f),
                new ActionCallFunc(arg =>
                {
                    if (callback != null)
                        callback();
                }));
            target.RunAction(act);
            return act;
        }

        public static void FlyAway(this IActionTarget target, float delay = 0, System.Action action = null, System.Action callBack = null)
        {
            // The target turns transparent now; after the delay it becomes visible within 0.01 s
            // and drifts up 40 units over 1 s.
            target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0);
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionCallFunc(arg =>
                {
                    if (action != null)
                        action();
                }),
                new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 1), 0.01f),
                new ActionEaseExponentialOut(
                    new ActionPositionBy(0, 40, 0, 1f))));
            // A separate track starts the fade-out at delay + 1.5 s, half a second after the rise
            // ends, and callBack fires when the 0.5 s fade ends at delay + 2 s.
            target.RunAction(new ActionSequence(
                new ActionDelay(delay + 1.5f),
                new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0), 0.5f),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        public static void BlowRight(this IActionTarget target, float delay, float zOffset, System.Action callBack = null)
        {
            // One duration between 1 and 1.5 s is shared, so the spin and the move end together.
            var speed = 1f + Random.Range(0.0f, 0.5f);
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionRotateBy(new Vector3(0f, 0f, Random.Range(20, 60)), speed)));
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionPositionTo(new Vector3(DScreen.MaxPoint.x + 100f, target.Position.y + Random.Range(-40, 40), zOffset),
                    speed),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
        }

        public static void DropDown(this IActionTarget target, float delay = 0, System.Action action = null, System.Action callBack = null, AudioClip sfx = null)
        {
            // The current opacity is saved so the fade restores it rather than forcing 1; the
            // target then starts transparent at scale 4.
            var opacity = target.Color.a;
            target.Color = target.Color.SetOpacity(0);
            target.Scale = new Vector3(4, 4, 4);
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionCallFunc((fu) =>
                {
                    if (sfx != null)
                        SoundManager.Instance.PlaySfx(sfx, true);
                }),
                new ActionOpacityTo(opacity, 0.3f)));
            // The bounce down to scale 1 takes 0.6 s and ends in callBack. Alongside it, the 0.3 s
            // fade starts with sfx, and action fires 0.2 s after the delay, partway through the
            // drop.
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseBounceOut(new ActionScaleTo(new Vector3(1, 1, 1), 0.6f, Axes.All)),
                new ActionCallFunc((arg) =>
                {
                    if (callBack != null)
                        callBack();
                })));
            target.RunAction(new ActionSequence(
                new ActionDelay(delay + 0.2f),
                new ActionCallFunc((arg) =>
                {
                    if (action != null)
                        action();
                })
                ));

        }

        /// <summary>
        /// Анимация пузыря, для индикаторов, которые появились
        /// </summary>
        public static void Bubble(this IActionTarget target, float intensity = 0.3f, float delay = 0)
        {
            // Scales by intensity and then bounces to scale 1, so the target ends at 1 whatever
            // its starting scale.
            target.RunAction(new ActionSequence(new ActionDelay(delay), 
                new ActionEaseBackIn(new ActionScaleBy(intensity, 0.2f, Axes.All)),
                new ActionEaseBounceOut(new ActionScaleTo(1, 0.2f, Axes.All))
                ));
        }

        /// <summary>
        /// Прыгает на место
        /// </summary>
        public static void GoTo(this IActionTarget target, Vector3 position, float delay = 0)
        {
            target.RunAction(new ActionSequence(new ActionDelay(delay), new ActionEaseBounceOut(new ActionPositionTo(position, 0.4f))));
        }

        /// <summary>
        /// Растягивается по горизонтали
        /// </summary>
        public static void XBounce(this IActionTarget target, float x)
        {
            // x stretches by x while y squashes by half of it, e.g. x = 0.2 gives (1.2, 0.9, 1),
            // then bounces back to 1.
            target.RunAction(new ActionSequence(
                new ActionEaseElasticIn(new ActionScaleTo(new Vector3(1 + x, 1 - x*0.5f, 1), 0.3f, Axes.All)),
                new ActionEaseBounceOut(new ActionScaleTo( 1, 0.3f, Axes.All))
                ));
        }

        /// <summary>
        /// Убивает руку, без разницы
        /// </summary>
        public static void DestroyHand(this IActionTarget target)
        {
            // After the 0.5 s shrink, the GameObject is destroyed only when the target is a
            // KSprite; any other target is left at scale 0.
            target.RunAction(new ActionSequence(
                new ActionEaseElasticIn(new ActionScaleTo(new Vector3(0, 0, 0), 0.5f, Axes.All)),
                new ActionCallFunc(fu => { if(target as KSprite != null) Object.Destroy((target as KSprite).gameObject); })
                ));
        }

        public static void MMFlyIn(this IActionTarget target, float width, float delay = 0)
        {
            // The current position becomes the destination, and the target jumps left by half of
            // (screen width + width) and down 60 units, then springs back elastically over 0.5 s.
            var p = target.Position;
            target.Position += new Vector3((DScreen.Size.x + width) * -0.5f, -60, 0);
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),                      
                new ActionEaseElasticOut(new ActionPositionTo(p, 0.5f))));
        }

        public static void MMBubble(this IActionTarget target, float delay, System.Action callBack = null)
        {
            // The target starts at zero scale and pops to 1 with a back-eased overshoot over 0.5
            // s.
            target.Scale = new Vector3(0, 0, 0);
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseBackOut(new ActionScaleTo(1.0f, 0.5f, Axes.All)),
                new ActionCallFunc(fu =>
                {
                    if(callBack != null)
                        callBack();
                })));
        }

        /// <summary>
        /// Scale animation
        /// </summary>
        public static void FadeOut(this IActionTarget target, float delay = 0, float scaleFactor = 2.0f, System.Action callBack = null, float callBackDelay = 0)
        {
            // Parallel tracks after the delay scale to scaleFactor and fade to transparent over
            // 0.7 s each; callBack waits a further callBackDelay after the fade.
            target.RunAction(new ActionSequence(new ActionDelay(delay),
                new ActionEaseBackOut(new ActionScaleTo(scaleFactor, 0.7f, Axes.All))));
            target.RunAction(new ActionSequence(new ActionDelay(delay),
                new ActionEaseBackOut(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0), 0.7f)),
                new ActionDelay(callBackDelay),
                new ActionCallFunc(fu =>
                {
                    if(callBack != null)
                        callBack();
                })));
        }

        /// <summary>
        /// Scale animation
        /// </summary>
        public static void FadeIn(this IActionTarget target, float delay = 0, float scaleFactor = 2.0f, System.Action callBack = null, float callBackDelay = 0)
        {
            // The reverse of FadeOut: the target starts transparent at scaleFactor and returns to
            // scale 1 and alpha 1. Alpha is forced to 1, not restored.
            target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0);
            target.Scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            target.RunAction(new ActionSequence(new ActionDelay(delay),
                new ActionEaseBackOut(new ActionScaleTo(1, 0.7f, Axes.All))));
            target.RunAction(new ActionSequence(new ActionDelay(delay),
                new ActionEaseBackOut(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 1), 0.7f)),
                new ActionDelay(callBackDelay),
                new ActionCallFunc(fu =>
                {
                    if(callBack != null)
                        callBack();
                })));
        }

        public static void Shake(this IActionTarget target)
        {
            // Rotates +5, -10 and +5 degrees on z, so the net rotation is zero, with a light
            // haptic pulse at each turn; 0.4 s in all.
            target.RunAction(new ActionSequence(
                new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0f, 0f, 5.0f), 0.1f)),
                new ActionCallFunc(f => HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light)),
                new ActionEaseExponentialInOut(new ActionRotateBy(new Vector3(0f, 0f, -10.0f), 0.2f)),
                new ActionCallFunc(f => HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light)),
                new ActionEaseExponentialIn(new ActionRotateBy(new Vector3(0f, 0f, 5.0f), 0.1f))
            ));
        }

        /// <summary>
        /// Boo-otiful grow and move to position for passion achievements
        /// </summary>
        public static void PassionStuff(this IActionTarget target, float delay)
        {
            // The current position, opacity and scale are saved as targets. The target then snaps
            // to the origin at z 0.1, transparent and at zero size, so it grows from there back
            // into place over 0.5 s.
            var position = target.Position;
            target.Position = new Vector3(0, 0, 0.1f);
            var opacity = target.Color.a;
            target.Color = target.Color.SetOpacity(0);
            var scale = target.Scale;
            target.Scale = Vector3.zero;
            target.RunAction(new ActionSequence(new ActionDelay(delay),
                new ActionEaseElasticOut(new ActionOpacityTo(opacity, 0.5f))));
            target.RunAction(new ActionSequence(new ActionDelay(delay),
                new ActionEaseExponentialOut(
                    new ActionUnion(new ActionScaleTo(scale, 0.5f, Axes.All), new ActionPositionTo(position, 0.5f)))));
        }

        public static void Bomb(this IActionTarget target, float transparent, float delay)
        {
            // Subtracting p moves the target +400 on x and y; the tween then moves it by p, back
            // to its original spot, while it fades in to the transparent alpha.
            var p = new Vector3(-400, -400, 0);
            target.Position -= p;
            target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0);
            target.RunAction(new ActionSequence(new ActionDelay(delay), new ActionEaseExponentialOut(new ActionPositionBy(p, 0.5f))));
            target.RunAction(new ActionSequence(new ActionDelay(delay),
                new ActionEaseExponentialOut(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, transparent), 0.5f))));
        }

        public static void MagneticBlowUp(this IActionTarget target, Vector3 collapsePoint, System.Action callBack = null)
        {
            // The target first drifts 30% of the way toward collapsePoint over 2 s, then moves to
            // a random position around collapsePoint over 1 s, then calls callBack.
            target.RunAction(new ActionSequence(
                new ActionEaseExponentialOut(new ActionPositionTo(Vector3.Lerp(target.Position, collapsePoint, 0.3f), 2.0f)),
                new ActionEaseExponentialOut(new ActionPositionRandom(collapsePoint, 300, 100, 1.0f)),
                new ActionCallFunc(fu => { if(callBack != null) callBack(); })));
            // The rotation track runs for the same 2 + 1 s, so the spin ends with the movement.
            target.RunAction(new ActionSequence(
                new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0, 0, Help.Random.Next(-45, 45)), 2.0f)),
                new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0, 0, Help.Random.Next(-90, 90)), 1.0f))));
        }

        public static void FadeOnCam(this IActionTarget target, float delay = 0, System.Action callback = null)
        {
            // The color target Palette.WhiteTransparent replaces the rgb too, not only the alpha.
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionUnion(
                    new ActionScaleTo(2, 0.5f, Axes.All),
                    new ActionColorTo(Palette.WhiteTransparent, 0.5f)),
                new ActionCallFunc(fu => { if(callback != null) callback(); })));
        }

        public static void FlyToBar(this IActionTarget target, Vector3 position, float delay, System.Action action = null, System.Action callBack = null)
        {
            // Vector3 is a struct, so the 25-unit raise affects only this local copy.
            position.y += 25;
            // A separate track hides the target in 0.03 s starting at delay + 0.57 s, so it
            // vanishes as the 0.6 s drop ends at delay + 0.6 s.
            target.RunAction(new ActionSequence(new ActionDelay(delay + 0.57f), new ActionColorTo(Palette.WhiteTransparent, 0.03f)));
            target.RunAction(new ActionSequence(
                new ActionDelay(delay),
                new ActionCallFunc(fu =>
                {
                    if(action != null)
                        action();
                }),
                new ActionEaseExponentialIn(new ActionEaseSinIn(new ActionPositionDropTo(position, 0.6f, 0.95f, false))),
                new ActionCallFunc(arg =>
                {
                    if(callBack != null)
                        callBack();
                })));
            
        }

        public static void BounceOuter(this IActionTarget target, bool forever = false)
        {
            // Stops a running action tagged 69, the tag given to the pulse below, before a new one
            // starts.
            target.StopAction(69);
            // A two-step elastic pulse: 0.3 s out, then 0.4 s back to scale 1.
            var act = new ActionSequence(
                new ActionEaseElasticIn(new ActionScaleTo(0.9f, 1.1f, 0.3f, Axes.All)),
                new ActionEaseElasticOut(new ActionScaleTo(1f, 1f, 0.4f, Axes.All)));
            act.Tag = 69;
            if (!forever)
            {
                target.RunAction(act);
            }
            else
            {
                // Forever mode waits 2 s, plays the same act instance twice, and repeats.
                target.RunAction(new ActionRepeatForever(new ActionSequence(
                    new ActionDelay(2),
                    act,
                    act)));
            }
        }
    }
