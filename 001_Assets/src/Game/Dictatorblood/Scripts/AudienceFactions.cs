/*
 * Builds the audience screen: a header, one FactionButton per faction of the current session in
 * rows of up to three, a reputation hint, and, when needed, a security button. Load builds
 * everything, installs this screen as Gameplay's RootControl, sets the session state to Audience
 * and flips the buttons in. Touch input comes back when the first button's flip-in finishes.
 * Pressing a faction flies its icon to the question position, and Destroy fades the screen before
 * Gameplay.LoadQuestion receives that faction and icon. Close flips everything out instead.
 * LoadState rebuilds the screen by calling Load; SaveState stores nothing.
 */
using System;
using Alpha;
using UnityEngine;
using TouchScript.Gestures;
using Action = System.Action;

public class AudienceFactions : KGUI, IGameState
{
    public const int MARGIN = 2;
    private const int IN_ROW = 3;

    private ConsulHeader _header;
    private FactionButton[] _items;
    private KSpriteButton _securityButton;
    private KSprite _repHint;

    public Action OnPreviewClose = null;

    public AudienceFactions()
    {
    }

    public override void Load()
    {
        _header = new GameObject("Header").AddComponent<ConsulHeader>();
        _header.transform.parent = transform; 
        _header.transform.localPosition = new Vector3(0, 350, -2);
        _header.Text = LangLibrary.GetText("Game.Audience");
        _header.Load();
        
        _items = new FactionButton[GameSession.Current.Factions.Length];

        // With more than three factions, the first row sits at +102 and every later button at
        // -102. Otherwise the single row stays at 0.
        float yShift = GameSession.Current.Factions.Length > IN_ROW ? 102 : 0;
        float xShift = 0;
        // The security button appears if security was already bought, or if any faction's active
        // disorder is of type Attempt (accumulated at the end of the loop).
        bool hasDisorder = GameSession.Current.SecurityBought;

        // j counts the position within the current row. A row of three goes centre, left, right: x
        // = 0, then 0-204 = -204, then +204. A row of two goes -102, then +102.
        for (int i = 0, j = 0; i < GameSession.Current.Factions.Length; i++, j++)
        {
            if (j == 0)
            {
                // For an odd count of three or fewer, this branch is skipped and the first button
                // keeps the initial xShift of 0. Example: 2 factions give -102 and 102, while 3
                // give 0, -204 and 204.
                if ((GameSession.Current.Factions.Length <= IN_ROW && GameSession.Current.Factions.Length % 2 == 0) ||
                    (GameSession.Current.Factions.Length > IN_ROW && i == 0))
                {
                    xShift = Math.Min(GameSession.Current.Factions.Length, IN_ROW) % 2 == 0 ? -102 : 0;
                }
            }
            else if (j == IN_ROW)
            {
                // At the start of the second row, the leftover count decides the layout. 5
                // factions leave 2 buttons, placed at -102 and 102; 4 factions leave 1 button,
                // centred at 0.
                j = 0;
                if ((GameSession.Current.Factions.Length - IN_ROW) % 2 == 0)
                {
                    xShift = -102;
                }
                else
                {
                    xShift = 0;
                }
            }
            else if (xShift < 0)
            {
                xShift = -xShift;
            }
            else
            {
                // The 204 step is 200 plus a gap of 4 between neighbouring buttons.
                xShift = -xShift - 200 - 4;
            }

            Faction faction = GameSession.Current.Factions.Ordered(i);
            _items[i] = new GameObject(faction.Name).AddComponent<FactionButton>();
            _items[i].transform.parent = transform;
            _items[i].transform.localPosition = new Vector3(xShift, i < IN_ROW ? yShift : -yShift, 100);
            _items[i].Load(faction, faction == GameSession.Current.LastAudienceFaction);
            // Everything is disabled first, including global touch and this button itself, so no
            // second press can start another transition while the animation runs.
            _items[i].OnPressed += (sender, e) =>
            {
                DisableAllButtons();
                SceneController.Instance.TouchEnabled = false;
                var btn = sender as FactionButton;
                btn.State = KButton.States.Disabled;

                if (OnPreviewClose != null)
                {
                    OnPreviewClose();
                }

                AchievementProgress.IncreaseBy("Thinker", 1);

                // The icon is detached from the button so it survives when this screen is
                // destroyed. It is then handed to LoadQuestion as the question's icon, after
                // flying to the question icon position.
                btn.Icon.transform.parent = null;
                btn.Icon.transform.Translate(0, 0, -5);
                btn.Icon.RunAction(new ActionSequence(
                    new ActionEaseExponentialOut(
                        new ActionUnion(
                            new ActionScaleTo(0.9f, 0.7f, Axes.All),
                            new ActionPositionTo(new Vector3(DScreen.Center.x, DScreen.RefSize.y * 0.67f, 0) + QuestionControl.ICON_POSITION, 0.7f)
                        )
                    ),
                    new ActionEaseBounceOut(new ActionScaleTo(0.6f, 0.7f, Axes.All))
                ));
                btn.Icon.RunAction(new ActionSequence(
                    new ActionDelay(1f),
                    new ActionCallFunc(fu =>
                    {
                        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
                    })
                ));

                // This is the private Destroy(FactionButton, Action) defined below. It runs the
                // callback only after the fade-out finishes.
                Destroy(btn, () =>
                {
                    Gameplay.Instance.LoadQuestion(btn.Faction, btn.Icon);
                });
            };
            hasDisorder |= faction.ActiveDisorder != null && faction.ActiveDisorder.Type == Disorder.Types.Attempt;
        }
        
        // x is the midpoint between MenuButtonSizeX and half of (screen width minus the oil button
        // width). It is used as an inset from both screen edges: the hint goes at the right edge
        // minus x and the security button at the left edge plus x. Example: width 1000, oil 200,
        // menu 100 give 100 + (400 - 100) * 0.5 = 250.
        float x = Gameplay.Instance.MenuButtonSizeX + ((DScreen.Size.x - Gameplay.Instance.OilButton.Size.x) * 0.5f - Gameplay.Instance.MenuButtonSizeX) * 0.5f;
        
        _repHint = new GameObject("RepHint").AddComponent<KSprite>();
        _repHint.transform.parent = transform;
        _repHint.transform.position = new Vector3(DScreen.MaxPoint.x - x, GameConst.GUI_BOTTOM, -0.1f);
        // The hint starts fully transparent; AnimateIn fades it to 0.6.
        _repHint.Color = Help.SetOpacity(Palette.GrayMid, 0);
        _repHint.Load("Atlases/Gameplay/Gameplay", "RepHint");
        _repHint.gameObject.AddComponent<BoxCollider2D>().size = Help.TouchAreaMinSize;
        // While the hint is held, it turns opaque and every button shows its reputation. The
        // release handler undoes both and restores 0.6 opacity.
        _repHint.gameObject.AddComponent<PressGesture>().StateChanged += (sender, e) => 
        {
            if (e.State == Gesture.GestureState.Ended)
            {
                _repHint.Color = Help.SetOpacity(_repHint.Color, 1f);
                for (int i = 0; i < _items.Length; i++)
                {
                    _items[i].ShowReputation();
                }
            }
            
        };
        _repHint.gameObject.AddComponent<ReleaseGesture>().StateChanged += (sender, e) =>
        {
            if (e.State == Gesture.GestureState.Ended)
            {
                _repHint.Color = Help.SetOpacity(_repHint.Color, 0.6f);
                for (int i = 0; i < _items.Length; i++)
                {
                    _items[i].HideReputation();
                }
            }
        };
        
        base.Load();

        // The oil button is suppressed while the consul tutorial flag is set.
        if (!Player.Instance.ConsulTutorial)
            Gameplay.Instance.ShowOilButton();

        Gameplay.Instance.RootControl = this;
        GameSession.Current.State = GameSession.States.Audience;

        AnimateIn();
        
        if (hasDisorder)
        {
            ShowSecurityButton(x);
        }

        AdHelper.ShowStagedInterstitial();
    }

    public void ShowSecurityButton(float xShift)
    {
        // The method runs only once per screen, so a second call cannot create a duplicate button.
        if (_securityButton != null) 
            return;
        
        _securityButton = new GameObject("SecurityButton").AddComponent<KSpriteButton>();
        _securityButton.transform.parent = transform;
        _securityButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _securityButton.NormalSpritePath = GameSession.Current.SecurityBought ? "SecurityBought" : "SecurityIcon";
        _securityButton.NormalColor = Color.white;
        _securityButton.transform.position = new Vector3(DScreen.ZeroPoint.x + xShift, GameConst.GUI_BOTTOM, -0.1f);
        _securityButton.Load();
        _securityButton.OnPressed += (sender, e) =>
        {
            // After purchase, the button is inert. Otherwise the purchase is confirmed through a
            // dialog, and only a Yes answer marks security bought, swaps the sprite and updates
            // the counters.
            if (GameSession.Current.SecurityBought) 
                return;

            SceneController.Instance.DialogsPool.ShowDialog(Dialogs.BuySecurity(res =>
            {
                if (res != DialogResult.Yes)
                    return;

                _securityButton.NormalSpritePath = "SecurityBought";
                _securityButton.State = KButton.States.Normal;
                GameSession.Current.SecurityBought = true;

                Player.Instance.SecurityHired++;
                AchievementProgress.IncreaseBy("Untouchable", 1);
            }));

            // The buy-security tutorial ends on the press itself, whatever the dialog answer. That
            // press re-enables the faction buttons that were disabled when the tutorial step was
            // added.
            if (Player.Instance.BuySecurityTutorial && TutorialHand.Instance)
            {
                Player.Instance.BuySecurityTutorial = false;
                TutorialHand.Instance.Destroy();
                EnableAllButtons();
            }
        };

        // An already bought button appears directly without animation; a new one drops in with its
        // sound.
        if (GameSession.Current.SecurityBought)
        {
            _securityButton.Color = Palette.WhiteTransparent;
            _securityButton.ApplyColor(Color.white);
        }
        else
        {
            _securityButton.DropDown(sfx: SoundManager.Instance.GetClip("Audio/SFX/security_button"));
        }

        if (Player.Instance.AttemptTutorial)
        {
            Player.Instance.AttemptTutorial = false;
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Attempt"), LangLibrary.GetTutorial("dictator_tutorial_19"));
        }

        // The tutorial step fires only once the session has enough money to afford security. It
        // disables the faction buttons so the player must press the security button.
        if (Player.Instance.BuySecurityTutorial && GameSession.Current.Money >= GameConst.MONEY_FOR_SECURITY)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.BuySecurity"), LangLibrary.GetTutorial("dictator_tutorial_21"), null, _securityButton.transform.position + new Vector3(0, -10, 0));
            DisableAllButtons();
        }
    }

    private void AnimateIn()
    {
        _repHint.RunAction(new ActionOpacityTo(0.6f, 0.4f));

        for (int i = 0; i < _items.Length; i++)
        {
            // Touch input is restored only from the first button's flip-in callback; the other
            // buttons animate without a callback.
            if (i == 0)
                Animations.VerticalFlipIn(_items[i],
                    callBack: () => 
                    {
                        Alpha.SceneController.Instance.TouchEnabled = true;
                    }
                );
            else
                Animations.VerticalFlipIn(_items[i]);
        }
    }

    public void DisableAllButtons()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            // The button of the faction from the last audience is never changed by
            // DisableAllButtons or EnableAllButtons. EnableAllButtons also leaves jailed factions
            // (Jailed > 0) disabled.
            if (_items[i].Faction != GameSession.Current.LastAudienceFaction)
            {
                _items[i].State = KButton.States.Disabled;
            }
        }
    }

    public void EnableAllButtons()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            if (_items[i].Faction != GameSession.Current.LastAudienceFaction && _items[i].Faction.Jailed <= 0)
            {
                _items[i].State = KButton.States.Normal;
            }
        }
    }

    public void FixHintPosition()
    {
        // This resets only the hint's y to GUI_BOTTOM, keeping its x and z.
        _repHint.transform.position = new Vector3(_repHint.transform.position.x, GameConst.GUI_BOTTOM, _repHint.transform.position.z);
    }

    private void Destroy(FactionButton target, Action callBack = null)
    {
        Gameplay.Instance.DestroyVideoAdsButton();

        // Every button except the target flips out at once. The target waits 0.4 s, then fades
        // over 0.5 s, then hides its notification and fire children and runs the callback. Only
        // after that is this whole screen destroyed.
        target.StopAllActions();
        _header.AnimateOut();

        for (int i = 0; i < _items.Length; i++)
        {
            if (_items[i] != target)
            {
                Animations.VerticalFlipOut(_items[i], sound: SoundManager.Instance.GetClip(Audio.FlipSfx));
            }
        }

        if (target.Fire != null)
            target.Fire.Stop();
        if (target.FireMask != null)
            target.FireMask.Disabled = true;

        if (_securityButton != null)
        {
            _securityButton.ApplyColor(Palette.WhiteTransparent);
        }
        
        target.RunAction(new ActionSequence(
            new ActionDelay(0.4f),
            new ActionOpacityTo(0.0f, 0.5f),
            new ActionCallFunc(f => 
            {
                if (target.Notification != null)
                    target.Notification.gameObject.SetActive(false);
                if (target.Fire != null)
                    target.Fire.gameObject.SetActive(false);
                if (target.FireMask != null)
                    target.FireMask.gameObject.SetActive(false);

                if (callBack != null)
                    callBack();

                // The argument is a GameObject rather than a FactionButton, so this resolves to
                // Unity's Object.Destroy, not the private overload.
                Destroy(gameObject);
            })
        ));
        
        _repHint.RunAction(new ActionOpacityTo(0f, 0.4f));
    }

    public override void Close(Action callBack)
    {
        _header.AnimateOut();

        // The randomly chosen button's flip-out carries the completion callback. The caller's
        // callback, the RootControl clearing and the destruction therefore all wait for it.
        int selected = Help.Random.Next(0, _items.Length);
        var selectedButton = _items[selected];
        var sfx = SoundManager.Instance.GetClip(Audio.FlipSfx);

        for (int i = 0; i < _items.Length; i++)
        {
            if (i != selected)
            {
                Animations.VerticalFlipOut(_items[i], sound: sfx);
            }
        }

        Animations.VerticalFlipOut(selectedButton, 0.5f, sfx, () =>
        {
            if (callBack != null) 
                callBack();
            // RootControl is cleared only if it still points here, so a screen installed in the
            // meantime is left alone.
            if (ReferenceEquals(Gameplay.Instance.RootControl, this))
                Gameplay.Instance.RootControl = null;
            Destroy(gameObject);
        }, 0.3f);
        
        _repHint.RunAction(new ActionOpacityTo(0f, 0.4f));
    }

    public void SaveState(GameSession session)
    {
    }

    public void LoadState(GameSession session)
    {
        Load();
    }
}
