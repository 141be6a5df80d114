/*
 * Builds a faction icon button and changes its look to match the faction's state. Load(Faction)
 * assembles the shadow, label, jail overlay, hint badge, fire effect and notifications, and later
 * members rely on the Icon and Label created there. Pressing the button shakes the icon until it
 * is released. ShowReputation and HideReputation flip the button between its normal face and a row
 * of reputation marks, saving and restoring State and Color across the swap. The Color setter
 * passes only the alpha on to the child sprites.
 */
using System;
using Alpha;
using UnityEngine;
using Action = System.Action;

public class FactionButton : KIconButton
{
    /// <summary>
    /// Used for both width and height of the button.
    /// </summary>
    public const int  SIZE  = 200;
    public const float ICON_SCALE = 1f;

    /// <summary>
    /// Sprite name for the icon of an inactive button, which HideReputation also puts back for the
    /// last audience faction.
    /// </summary>
    const string TIMER  = "Timer";
    /// <summary>
    /// Vertical shift that ShowReputation applies to the icon and HideReputation undoes, so both
    /// must use the same value.
    /// </summary>
    const float  REP_ICON_OFFSET = 15f;

    /// <summary>
    /// Selects the hint's sprite, tint, parent and counter text in LoadHint.
    /// </summary>
    private enum HintType { Warning = 0, Money = 1, Jail = 2 }

    /// <summary>
    /// Only one hint exists at a time, because LoadHint destroys the previous one.
    /// </summary>
    KSprite _hint;
    KText _counter;
    KSprite _overlayIcon;
    /// <summary>
    /// Gates OnInactivePress, and stays false while the jail overlay's drop animation runs.
    /// </summary>
    private bool _overlayReady;

    public ParticleSystem Fire;
    public FireBlinker    FireMask;

    public KSprite Notification;

    public Faction Faction;
    public KSprite Shadow;
    /// <summary>
    /// Built on the first ShowReputation and reused afterwards.
    /// </summary>
    private GameObject _repRoot;
    /// <summary>
    /// Guards ShowReputation and HideReputation against being run twice in a row.
    /// </summary>
    private bool _repMode;
    /// <summary>
    /// Captured in ShowReputation and restored in HideReputation.
    /// </summary>
    private States _oldState;
    private Color  _oldColor;

    public override void Load ()
    {
        // Only the Load(Faction, bool) overload can build the button.
        throw new NotSupportedException("Loading FractionButton without parameters doesn't supported!");
    }

    /// <summary>
    /// With inactive true, the button is Disabled, shows the timer icon and gets no shadow.
    /// </summary>
    public void Load(Faction faction, bool inactive = false)
    {
        Faction = faction;
        Size = new Vector3(SIZE, SIZE);
        CollectionPath = "Atlases/Gameplay/Gameplay";

        if (!inactive)
        {
            IconName = Faction.KeyName;

            Shadow = new GameObject("Shadow").AddComponent<KSprite>();
            Shadow.transform.parent = transform;
            Shadow.transform.localPosition = new Vector3(100f, -75f, -0.02f);
            Shadow.Color = Palette.FactionsShadow;
            Shadow.Load("Atlases/Gameplay/Gameplay", "FactionShadow");

            // Per-faction shadow fit. Ids outside 0–5 keep the default inner scale.
            if (faction.Id == 0) Shadow.SetInnerScale(1.1f, 0.99f);
            else if (faction.Id == 1)
            {
                Shadow.SetInnerScale(1.01f, 0.97f);
            }
            else if (faction.Id == 2)
            {
                Shadow.SetInnerScale(1.06f, 0.99f);
            }
            else if (faction.Id == 3)
            {
                Shadow.SetInnerScale(1.05f, 0.97f);
            }
            else if (faction.Id == 4)
            {
                Shadow.SetInnerScale(0.97f, 1.0f);
            }
            else if (faction.Id == 5)
            {
                Shadow.SetInnerScale(1.09f, 0.96f);
            }

        }
        else
        {
            State = States.Disabled;
            IconName = TIMER;
        }

        // The money hint can later be replaced by a jail or warning hint, because LoadHint keeps
        // only the latest one.
        if (Faction.Reputation > 10) LoadHint(HintType.Money);

        if (GameSession.Current.Disasters.War.IsActive && Faction == GameSession.Current.Factions.Military)
        {
            CreateNotification("WarIcon");

            // The drop animation plays only on the turn the war started, so the icon appears with
            // no animation on later turns.
            if (GameSession.Current.Disasters.War.FirstTurn == GameSession.Current.Turns)
            {
                Animations.DropDown(
                    Notification, 1f, 
                    () => HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy)
                );
            }
        }

        // Both states are transparent, so the button background stays invisible when pressed.
        NormalColor = PressedColor = Palette.WhiteTransparent;

        // Icon is only used after this call, because base.Load is what makes it usable here.
        base.Load();

        Icon.ActionsLocalMode = true;
        // Depth layers for the children: icon at -100, label at -102, jail overlay near -102.5,
        // and hint and notification at -103.5.
        Icon.transform.localPosition = new Vector3(Icon.transform.localPosition.x, Icon.transform.localPosition.y, -100f);

        Label = new GameObject("Label").AddComponent<KText>();
        Label.transform.parent = transform;

        Label.transform.localPosition = new Vector3(0f, Size.y * -0.4f, -102f);
        Label.FontPath = "Fonts/PT_Sans-Regular";
        Label.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
        Label.VerticalAlignment = TextLabel.VerticalAlignment.Center;
        Label.FontSize = 25;
        Label.Text = Faction.Name;
        Label.Color = Color.white;
        Label.Load();

        if (!inactive)
        {
            Icon.transform.localScale = new Vector3(ICON_SCALE, ICON_SCALE, ICON_SCALE);
            // Moves the icon by half the label height minus 30. For example, a label 40 high gives
            // 20 − 30 = −10, so the icon moves 10 units down.
            Icon.transform.Translate(0f, Label.Size.y * 0.5f - 30f, 0f);
            // Reparented to the icon so the shadow follows the icon's shake, scale and position
            // changes.
            Shadow.transform.parent = Icon.transform;
        }
        else Icon.transform.localPosition = new Vector3(100f, -100f, Icon.transform.localPosition.z);

        // A Jailed value of -1 means no jail. A value of 0 fades the overlay out and continues
        // with normal setup. Any other value disables the button and returns before disorder
        // visuals.
        if (Faction.Jailed > -1)
        {
            _overlayReady = true;

            // A small per-faction z nudge for the jail overlay: ids 1 and 3 get -0.1, ids 2 and 5
            // get -0.2, and the others get 0.
            float offset = Faction.Id == 3 || Faction.Id == 1 ? -0.1f
                           : Faction.Id == 2 || Faction.Id == 5 ? -0.2f
                             : 0f;
            _overlayIcon = new GameObject("Jail").AddComponent<KSprite>();
            _overlayIcon.transform.parent = transform;
            _overlayIcon.transform.localPosition = new Vector3(0f, 0f, -102.5f + offset);
            _overlayIcon.Load("Atlases/Gameplay/Gameplay", "Jail");

            // The jail tutorial step is queued once, and the player flag is cleared so it never
            // repeats.
            if (Player.Instance.JailTutorial)
            {
                Player.Instance.JailTutorial = false;
                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Jail"),
                                                 LangLibrary.GetTutorial("dictator_tutorial_16"));
            }

            // The overlay is destroyed once the fade ends, so later code must null-check
            // _overlayIcon.
            if (Faction.Jailed == 0)
            {
                Animations.FadeOut(_overlayIcon, 1f, 2f, 
                                   () => Destroy(_overlayIcon.gameObject));
            }
            else
            {
                State = States.Disabled;
                InactiveClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_faction_jail_click"); 

                // When Jailed is 3 the overlay drops in. The jail hint is created in the drop
                // callback, and _overlayReady turns true only when the animation completes, so
                // taps during the drop are ignored.
                if (Faction.Jailed == 3)
                {
                    _overlayReady = false;
                    Animations.DropDown(_overlayIcon, 1f, 
                                        () =>
                                        {
                                            SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_in_jail");
                                            LoadHint(HintType.Jail, faction.Jailed);
                                            HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy);
                                        },
                                        () => _overlayReady = true);
                }
                else LoadHint(HintType.Jail, faction.Jailed);
                // A jailed button skips all disorder visuals.
                return;
            }
        }

        if (Faction.ActiveDisorder != null)
        {
            switch (Faction.ActiveDisorder.Type)
            {
                case Disorder.Types.Plot:
                    LoadHint(HintType.Warning, Faction.ActiveDisorder.TurnsLeft);

                    // FirstTurn is cleared after the burst, so the shaking ignition plays only
                    // once and later loads light the fire instantly.
                    if (Faction.ActiveDisorder.FirstTurn)
                    {
                        FireUp(true);
                        Faction.ActiveDisorder.FirstTurn = false;
                    }
                    else FireUp();
                    break;

                case Disorder.Types.Revolution:
                    LoadHint(HintType.Warning, Faction.ActiveDisorder.TurnsLeft);

                    // A red copy of the hint sprite that grows to 1.3× while fading to 0 over
                    // 0.8s. It resets to scale 1 and full opacity before each repeat, which makes
                    // it pulse forever.
                    KSprite eff = new GameObject("Pulse").AddComponent<KSprite>();
                    eff.transform.parent = _hint.transform;
                    eff.transform.localPosition = new Vector3(0f, 0f, 0.01f);
                    eff.Color = Palette.Red;
                    eff.Load("Atlases/Gameplay/Gameplay", _hint.SpriteName);
                    eff.RunAction(new ActionRepeatForever(
                                      new ActionSequence(
                                          new ActionCallFunc(f =>
                                          {
                                              eff.Scale = Vector3.one;
                                              eff.Color = Help.SetOpacity(eff.Color, 1f);
                                          }),
                                          new ActionUnion(
                                              new ActionScaleTo(1.3f, 0.8f, Axes.All),
                                              new ActionOpacityTo(0f, 0.8f))
                                      )
                                  ));
                    break;

                case Disorder.Types.Attempt:
                    CreateNotification("AttemptIcon");

                    // The drop animation and sound run only when Jailed is exactly 0. At -1 the
                    // notification just appears.
                    if (Faction.Jailed == 0)
                    {
                        Animations.DropDown(
                            Notification, 1f,
                            () => HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy)
                        );
                        SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_threat", true);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Pressing shakes with no iteration limit, and OnUnpress stops the shake and eases the icon
    /// back.
    /// </summary>
    override protected void OnPress()
    {
        base.OnPress();
        StartShaking();
    }

    override protected void OnUnpress()
    {
        base.OnUnpress();
        StopShaking();
    }

    /// <summary>
    /// Does nothing on a disabled button. Without burst the fire appears at once; with burst the
    /// icon shakes 12 times first, then settles quickly and lights. Id 2 falls to the default
    /// height of 48.
    /// </summary>
    public void FireUp(bool burst=false)
    {
        if (State == States.Disabled) return;

        float shift;
        switch (Faction.Id)
        {
            default:
                shift = 48f;
                break;

            case 0: shift = 48f; break;
            case 1: shift = 41f; break;
            case 3: shift = 45f; break;
            case 4: shift = 45f; break;
            case 5: shift = 33f; break;
        }

        if (!burst)
        {
            FireUpInstant(shift);
            return;
        }

        StartShaking(12, () =>
        {
            StopShaking(0.08f);
            FireUpInstant(shift);
            HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy);
        });
    }

    /// <summary>
    /// The particles and the faction-specific mask sprite share the same height above the icon.
    /// FireBlinker is added to the mask.
    /// </summary>
    private void FireUpInstant(float shift)
    {
        Fire = Instantiate(
            Resources.Load<ParticleSystem>("Particles/FireParticle/flameCore"), Icon.transform
        );

        Fire.transform.localPosition = new Vector3(0f, shift, 1f);

        KSprite sp = new GameObject("FireMask").AddComponent<KSprite>();
        sp.Load("Atlases/Gameplay/Gameplay", Faction.KeyName + "Fire");
        sp.transform.SetParent(Icon.transform, false);
        sp.transform.localPosition = new Vector3(0f, shift, -0.01f);

        FireMask = sp.gameObject.AddComponent<FireBlinker>();
    }

    /// <summary>
    /// Gives a magnitude in [3, 6) with a random sign. For example, NextDouble 0.2 gives (0.1 +
    /// 0.5) × 6 = 3.6.
    /// </summary>
    private float shakeShift => (float)(Help.Random.NextDouble() * 0.5 + 0.5) * 6f * (Help.Random.NextDouble() < 0.5 ? 1 : -1);

    /// <summary>
    /// An iterations value of 0 runs endAction at once. A negative value shakes forever, and a
    /// positive value shakes that many times and then calls endAction. Prior icon actions are
    /// stopped first, and the rest position is saved for StopShaking.
    /// </summary>
    private void StartShaking(int iterations = -1, Action endAction = null)
    {
        if (iterations == 0)
        {
            if (endAction != null) endAction();
            return;
        }

        _iconPosition = Icon.transform.localPosition;

        Icon.StopAllActions();
        ActionInterval shake =
            new ActionSequence(
                new ActionEaseExponentialIn(new ActionPositionRandom(_iconPosition, 1f, 2f, 0.05f)),
                new ActionCallFunc(od =>
                {
                    // Each cycle snaps the icon back to its saved position, so random offsets
                    // never build up.
                    Icon.transform.localPosition = _iconPosition;
                    HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
                })
            );

        if (iterations > 0)
            Icon.RunAction(new ActionSequence(new ActionRepeat(shake, iterations),
                                              new ActionCallFunc(f => endAction?.Invoke())));
        else Icon.RunAction(new ActionRepeatForever(shake));

        // Runs alongside the shake, growing the icon.
        Icon.RunAction(new ActionEaseSinIn(new ActionScaleTo(1.2f, 0.8f, 0.6f, Axes.All)));
    }

    /// <summary>
    /// Returns the icon to the position saved by StartShaking and to scale 1, using an elastic
    /// ease. Burst ignition passes 0.08s instead of 0.2s.
    /// </summary>
    private void StopShaking(float duration = 0.2f)
    {
        Icon.StopAllActions();
        Icon.RunAction(new ActionEaseElasticOut(
                           new ActionUnion(
                               new ActionPositionTo(_iconPosition, duration),
                               new ActionScaleTo(1f, duration, Axes.All)),
                           Mathf.PI / 4f));
    }

    /// <summary>
    /// Places the badge at the button's top-left and keeps it in Notification, so ShowReputation
    /// and HideReputation can toggle it.
    /// </summary>
    private void CreateNotification(string name)
    {
        Notification = new GameObject("Notification").AddComponent<KSprite>();
        Notification.transform.parent = transform;
        Notification.transform.localPosition = new Vector3(-70f, 70f, -103.5f);
        Notification.Load("Atlases/Gameplay/Gameplay", name);
    }

    /// <summary>
    /// A jail hint is parented to the jail overlay, so it needs _overlayIcon to exist. The counter
    /// shows "$" for money and the count otherwise, so warning and jail hints show turns.
    /// </summary>
    private void LoadHint(HintType type, int count=0)
    {
        if (_hint != null) Destroy(_hint.gameObject);
        _hint = new GameObject("Hint").AddComponent<KSprite>();
        _hint.transform.parent = type == HintType.Jail ? _overlayIcon.transform : transform;
        _hint.transform.localPosition = type == HintType.Jail ? new Vector3(-61f, -60f, -1f)
                                                              : new Vector3(-54f, -35, -103.5f);
        _hint.transform.localScale = Vector3.one;
        _hint.Color = type == HintType.Warning ? Palette.WarningRed 
                          : type == HintType.Money ? Palette.VungleGreen
                            : Color.white;
        _hint.Load("Atlases/Gameplay/Gameplay", type == HintType.Jail ? "JailCounter" : "FactionHint");

        _counter = new GameObject("Counter").AddComponent<KText>();
        _counter.transform.parent = _hint.transform;
        _counter.transform.localPosition = new Vector3(0f, 6f, -2f);
        _counter.transform.localScale = Vector3.one;
        _counter.FontPath = "Fonts/PT_Sans-Regular";
        _counter.FontSize = 46;
        _counter.Text = type == HintType.Money ? "$" : count.ToString();
        _counter.Color = type == HintType.Jail ? Color.black : Color.white;
        _counter.Load();
    }

    protected override void OnInactivePress()
    {
        // Only a jailed button with a settled overlay reacts to taps while disabled.
        if (_overlayIcon == null || !_overlayReady) return;

        _overlayIcon.StopAllActions();
        _overlayIcon.transform.rotation = new Quaternion(0, 0, 0, 0);
        Animations.Shake(_overlayIcon);
    }

    /// <summary>
    /// Written by StartShaking and read by StopShaking.
    /// </summary>
    private Vector3 _iconPosition = Vector3.zero;

    /// <summary>
    /// If the label is already hidden, only the scale is eased back. Otherwise the button flips
    /// after a random 0–0.3s delay, and the swap happens in the flip callback.
    /// </summary>
    public void ShowReputation()
    {
        if (_repMode) return;
        _repMode = true;

        StopAllActions();

        if (!Label.gameObject.activeSelf)
            RunAction(new ActionEaseExponentialOut(new ActionScaleTo(1f, 0.4f, Axes.All)));
        else
            Animations.VerticalFlip(this, UnityEngine.Random.Range(0f, 0.3f), () =>
            {

                // The last audience faction shows the timer icon, so its button gets the faction
                // sprite back and moves up from the inactive spot. Other factions just shift up
                // and hide the shadow.
                if (GameSession.Current.LastAudienceFaction == Faction)
                {
                    Icon.SpriteName =  Faction.KeyName;
                    Icon.transform.localPosition = new Vector3(0f, Label.Size.y * 0.5f - REP_ICON_OFFSET,
                                                               Icon.transform.localPosition.z);
                }
                else
                {
                    Icon.transform.Translate(0f, REP_ICON_OFFSET, 0f);
                    Shadow.gameObject.SetActive(false);
                }
                Icon.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

                Label.gameObject.SetActive(false);
                if (_hint != null) _hint.gameObject.SetActive(false);
                if (_overlayIcon != null) _overlayIcon.gameObject.SetActive(false);
                if (Notification != null) Notification.gameObject.SetActive(false);
                if (Fire != null) Fire.gameObject.SetActive(false);
                if (FireMask != null) FireMask.gameObject.SetActive(false);

                // Saved before disabling so HideReputation can restore the exact previous state.
                _oldState = State;
                _oldColor = Color;
                State = States.Disabled;

                if (_repRoot == null)
                {
                    _repRoot = new GameObject("RepRoot");
                    _repRoot.transform.parent = transform;
                    _repRoot.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                    // During an active war the military faction shows 10 weapon slots. Slots at or
                    // past its reputation are dimmed to 20% opacity.
                    bool isWar = Faction.Id == GameSession.Current.Factions.Military.Id 
                                 && GameSession.Current.Disasters.War.IsActive;

				    int reps = isWar ? 10 : Faction.Reputation;
                    int padding = 3;
				    KSprite spr = null;
                    for (int i = 0; i < reps; i++)
                    {
                        spr = new GameObject("x").AddComponent<KSprite>();
                        spr.transform.parent = _repRoot.transform;
                        if (isWar)
                        {
                            spr.Load("Atlases/Gameplay/Gameplay", "WarWeapon");
                            spr.Color = i >= Faction.Reputation ? Help.SetOpacity(Color.white, 0.2f) 
                                                               : Color.white;
                            spr.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            padding = -6;
                        }
                        else
                        {
                            spr.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                            spr.Load("Atlases/Gameplay/Gameplay", "X");
                            // Checked in order: under 3 marks total turns all of them red, then
                            // the overflow warning zone is orange, then index 10 and above is
                            // light green.
                            spr.Color = reps < 3 ? Palette.Red
                                            : i >= GameConst.OVERFLOW_WARNING_ZONE ? Palette.Orange
                                                : i >= 10 ? Palette.GreenLight
                                                    : Color.white;
                        }

                        // Above 10 reputation the marks split into two rows: the first ten sit
                        // above centre and the rest below, each offset by half a sprite height
                        // plus 2.
                        float height = 0f;
                        if (Faction.Reputation > 10)
                            height = (spr.Size.y * 0.5f + 2f) * (i >= 10 ? -1 : 1);

                        // Columns restart at index 10. For example, i = 12 lands in column 2 of
                        // the second row.
                        int column = i >= 10 ? i - 10 : i;
                        spr.transform.localPosition = new Vector3(
                            column * (spr.Size.x * spr.transform.localScale.x + padding),
                            height,
                            0f
                        );
                    }

                    // Centres a ten-column row using the last sprite's step, with the root's 0.8
                    // scale applied. For example, width 30 at scale 0.9 with padding 3 gives a
                    // step of 30 and an offset of 30 × −4.5 × 0.8 = −108.
                    if (spr != null)
                        _repRoot.transform.localPosition = new Vector3(
                            (spr.Size.x * spr.transform.localScale.x + padding) * -4.5f * 0.8f,
                            -60f,
                            -0.1f
                        );
                }
                else _repRoot.gameObject.SetActive(true);
            },
            null, 1f, 0.6f);
    }

    /// <summary>
    /// Mirrors ShowReputation. It only acts after ShowReputation has set _repMode.
    /// </summary>
    public void HideReputation()
    {
        if (!_repMode) return;
        _repMode = false;

        StopAllActions();

        if (Label.gameObject.activeSelf)
            RunAction(new ActionEaseExponentialOut(new ActionScaleTo(1f, 0.4f, Axes.All)));
        else
            Animations.VerticalFlip(this, UnityEngine.Random.Range(0f, 0.3f), () =>
            {
                // Puts back the timer sprite and the inactive position (100, -100) used by Load.
                if (GameSession.Current.LastAudienceFaction == Faction)
                {
                    Icon.SpriteName =  TIMER;
                    Icon.transform.localScale = new Vector3(1f, 1f, 1f);
                    Icon.transform.localPosition = new Vector3(100f, -100f, Icon.transform.localPosition.z);
                }
                else
                {
                    Icon.transform.localScale = new Vector3(1f, 1f, 1f);
                    Icon.transform.Translate(0f, -REP_ICON_OFFSET, 0f);
                    Shadow.gameObject.SetActive(true);
                }

                Label.gameObject.SetActive(true);
                if (_hint != null) _hint.gameObject.SetActive(true);
                if (_overlayIcon != null) _overlayIcon.gameObject.SetActive(true);
                if (Notification != null) Notification.gameObject.SetActive(true);
                if (Fire != null) Fire.gameObject.SetActive(true);
                if (FireMask != null) FireMask.gameObject.SetActive(true);

                // Restoring State here re-enables any button that was active before
                // ShowReputation.
                State = _oldState;
                Color = _oldColor;
                _repRoot.gameObject.SetActive(false);
            },
            null, 1f, 0.6f
        );
    }

    /// <summary>
    /// The getter reports the label's colour. The setter applies only the new alpha to the label
    /// and each existing child, keeping their own RGB: an alpha of 0.5 leaves the label white at
    /// half opacity and the hint in its tint.
    /// </summary>
    public override Color Color
    {
        get { return Label.Color; }
        set
        {
            Label.Color = Help.SetOpacity(Label.Color, value.a);
            if (_hint != null) _hint.Color = Help.SetOpacity(_hint.Color, value.a);
            if (_counter != null) _counter.Color = Help.SetOpacity(_counter.Color, value.a);
            if (Shadow != null) Shadow.Color = Help.SetOpacity(Shadow.Color, value.a);
            if (Notification != null) Notification.Color = Help.SetOpacity(Notification.Color, value.a);
            if (_overlayIcon != null) _overlayIcon.Color = Help.SetOpacity(_overlayIcon.Color, value.a);
        }
    }
}
