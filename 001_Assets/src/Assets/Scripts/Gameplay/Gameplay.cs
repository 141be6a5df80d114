/*
 * Runs the in-game screen of a turn-based faction game. Start builds the top and bottom HUD, then
 * either opens a fresh audience or rebuilds the saved GameSession state through LoadSave. Each
 * turn, StartNextTurn advances counters and fees, ages disorders, checks lose conditions and calls
 * StartAudience with event checks. There CheckDisorders, CheckRandomEvents and CheckPassions run
 * in that order, and the first one that fires replaces the audience. Weather, war and music
 * effects follow the disaster and reputation state, guarded by flags so that none starts twice.
 * Reward-video, ad-plane and VIP promo elements are torn down together when the GUI hides or the
 * player becomes VIP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alpha;
using Hive.InAppPurchases;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Analytics;
using Action = System.Action;

/// <summary>
/// Scene-level controller for a running game. It keeps a static Instance and registers with
/// BackButtonHelper so that the device back button reaches OnBackButtonPressed.
/// </summary>
public class Gameplay : TransformObject, IBackCatcher
{
    private const float BACK_ALPHA = 0.95f;


    #region Ui related variables
    /// <summary>
    /// Gap added around the top HUD. Start uses it in the money counter's x position, and
    /// ShowOilTutorial uses it to lift the hand above the oil button.
    /// </summary>
    public const float TOP_UI_OFFSET = 20.0f;
    private Counter _money;
    private CoinsCounter _coins;
    private TurnsCounter _turns;
    private KSpriteButton _menuButton;
    /// <summary>
    /// Turn on which the last reward video paid out. It starts at -2 so that IsAbleToShowVungle's
    /// turn test passes at the start of a session unless the delay constant is larger than the
    /// current turn plus 2.
    /// </summary>
    private int _lastVideoAdsShowed = -2;
    /// <summary>
    /// Turn after which the ad plane may appear again. Start and CreateAdsPlane set it to the
    /// current turn plus ADS_PLANE_DELAY, and ShowVideoAdsButtonIfAble spawns a plane once Turns is
    /// greater than it.
    /// </summary>
    private int _lastVideoAdsPlane;

    private Rain _rain;
    private Clouds _clouds;
    private ShurikenMesh _fog;

    public IGameState RootControl;

    /// <summary>
    /// Excluded from Unity serialization. The quest logic elsewhere in this class goes through
    /// QuestControl.Instance rather than this field.
    /// </summary>
    [NonSerialized]
    public QuestControl QuestControl;

    public KSprite QuestButtonStar;

    /// <summary>
    /// Tap gesture on the coins icon that opens the black market. HideGui, ShowGui and
    /// ShowMarketTutorial switch it on and off, and Start keeps it off while the market tutorial is
    /// pending.
    /// </summary>
    public Gesture OpenStoreGesture;
    public ConsulButton ConsulButton;
    public OilButton OilButton;


    public Vector3 CoinsPosition
    {
        get { return _coins.transform.position; }
    }

    public Vector3 MoneyPositon
    {
        get { return _money.transform.position; }
    }

    public Vector3 TurnsPositon
    {
        get { return _turns.transform.position; }
    }

    private KSpriteButton _adsButton;
    private VipButtonAnimation _adsAnimator;
    private KSpriteButton _vipButton;
    private VipButtonAnimation _vipAnimator;

    /// <summary>
    /// True only when the market tutorial is done, an ad provider reports a rewarded video, and at
    /// least VUNGLE_TURNS_DELAY turns have passed since the last payout. For example, after a
    /// payout on turn 10 it turns true again on turn 10 + VUNGLE_TURNS_DELAY.
    /// </summary>
    public bool IsAbleToShowVungle
    {
        get
        {
            return !Player.Instance.MarketTutorial &&
                   _lastVideoAdsShowed <= GameSession.Current.Turns - GameConst.VUNGLE_TURNS_DELAY &&
                   AdHelper.HasRewardedVideo;
        }
    }

    private AdsPlane _adsPlane;

    public float MenuButtonSizeX { get { return _menuButton.Size.x; } }
    #endregion

    public BGM Bgm;
    /// <summary>
    /// Set in Awake, which Unity runs before any Start. Other components can therefore reach the
    /// controller during their own Start.
    /// </summary>
    public static Gameplay Instance;
    private KGUI _loading;
    /// <summary>
    /// _isRaining, _isClouds and _isBombing mark which effect is running, so that the Start and
    /// Stop methods ignore repeated calls.
    /// </summary>
    private bool _isRaining;
    private bool _isClouds;

    private FallingBombsEffect _bombShadows;
    private bool _isBombing;

    public void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        // Centers the root, so children placed in world space with DScreen coordinates line up
        // with the screen.
        gameObject.transform.position = DScreen.Center;

        #region Credits/Gold state
        _money = new GameObject("Money").AddComponent<Counter>();
        _money.transform.parent = transform;
        _money.Load<MoneyUpdater>(Color.white, "MoneyIcon");
        // Anchors the money counter to the top-left: the screen's left edge plus the icon width, a
        // 10-unit gap and TOP_UI_OFFSET, GameConst.GUI_TOP below the top edge. A z of -2 keeps it
        // in front of the playfield.
        _money.transform.position = new Vector3(DScreen.ZeroPoint.x + _money.Icon.Size.x + 10 + TOP_UI_OFFSET, DScreen.MaxPoint.y - GameConst.GUI_TOP, -2);

        _coins = new GameObject("Coins").AddComponent<CoinsCounter>();
        _coins.transform.parent = transform;
        _coins.transform.position = new Vector3(DScreen.Center.x + 40, DScreen.MaxPoint.y - GameConst.GUI_TOP, -2);
        _coins.Load();

        // Adds a wide, flat collider (2000 by 80) centered on the coins icon. The tap gesture then
        // responds across a broad strip of the top bar, not only on the small icon.
        var bc = _coins.Icon.gameObject.AddComponent<BoxCollider2D>();
        bc.offset = Vector2.zero;
        bc.size = new Vector2(2000, 80);

        OpenStoreGesture = _coins.Icon.gameObject.AddComponent<TouchScript.Gestures.TapGesture>();
        OpenStoreGesture.StateChanged += (sender, e) =>
        {
            // The handler sees every state change. Only Ended counts as a completed tap, so the
            // store opens once per tap.
            if (e.State != Gesture.GestureState.Ended)
                return;

            // The first store tap also finishes the market tutorial and removes its pointing hand.
            if (Player.Instance.MarketTutorial)
            {
                Player.Instance.MarketTutorial = false;
                TutorialHand.Instance.Destroy();
            }

            _coins.PlusBounce();
            SceneController.Instance.DialogsPool.ShowDialog(BlackMarketDialog.Create());
        };

        // While the market tutorial is still pending, the store cannot be opened and the plus sign
        // is hidden. ShowMarketTutorial turns both back on when the tutorial starts.
        if (Player.Instance.MarketTutorial)
        {
            OpenStoreGesture.enabled = false;
            _coins.HidePlus();
        }

        _turns = new GameObject("Turns").AddComponent<TurnsCounter>();
        _turns.transform.parent = transform;
        _turns.Load();
        #endregion

        _menuButton = new GameObject("MenuButton").AddComponent<KSpriteButton>();
        _menuButton.transform.parent = transform;
        _menuButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _menuButton.NormalSpritePath = "QuestButton";
        _menuButton.NormalColor = _menuButton.DisabledColor = Palette.ButtonDark;
        _menuButton.FontPath = "Fonts/PT_Sans-Bold";
        _menuButton.FontSize = 80;
        _menuButton.Text = "...";
        _menuButton.Load();

        _menuButton.Label.Color = Palette.ButtonsGray;
        _menuButton.Label.Label.SpacingX = 1;
        // The label is offset and turned 90 degrees because the whole button is turned 180 degrees
        // below. The dots then read sideways along the left edge.
        _menuButton.Label.transform.localPosition = new Vector3(-28, 0.5f, -6);
        _menuButton.Label.transform.Rotate(0, 0, 90);

        // Half the button width from the left edge places the button flush with the screen's left
        // side, at the bottom GUI height.
        _menuButton.transform.position = new Vector3(DScreen.ZeroPoint.x + _menuButton.Size.x * 0.5f, GameConst.GUI_BOTTOM, -1);
        _menuButton.transform.Rotate(0, 0, 180);
        _menuButton.OnPressed += (sender, e) => GoBack();

        ConsulButton = new GameObject("ConsulButton").AddComponent<ConsulButton>();
        ConsulButton.transform.parent = transform;
        // The consul and oil buttons share the same bottom-center position, which is why
        // ShowConsulButton and ShowOilButton hide one before showing the other. Both start hidden.
        ConsulButton.NativePosition(0.5f, GameConst.GUI_BOTTOM, -1);
        ConsulButton.Load();
        ConsulButton.HideImmediate();

        OilButton = new GameObject("OilButton").AddComponent<OilButton>();
        OilButton.transform.parent = transform;
        OilButton.NativePosition(0.5f, GameConst.GUI_BOTTOM, -1);
        OilButton.Load();
        OilButton.HideImmediate();

        QuestManager.Instance.RefreshQuests();

        // Starts the ad-plane cooldown from the current turn, so no plane appears in the first
        // ADS_PLANE_DELAY turns of this scene.
        _lastVideoAdsPlane = GameSession.Current.Turns + GameConst.ADS_PLANE_DELAY;

        SoundManager.Instance.PlayMusic("Audio/BGM/ambient_music");

        BackButtonHelper.Instance.Add(this);

        // A session at the main menu, or no session, starts a new audience. Any other state is
        // treated as a save to be restored.
        if (GameSession.Current == null || GameSession.Current.State == GameSession.States.MainMenu)
        {
            StartAudience();

            ShowVipButtonIfNoVipStatus();
        }
        else
        {
            try
            {
                // If restoring throws, the partly built state object is destroyed and a plain
                // audience starts with the GUI visible. The finally block clears _loading on both
                // paths.
                LoadSave();
            }
            catch (Exception)
            {
                Debug.LogError("Can't load old game state. Loading audience instead...");

                if (_loading != null)
                    Destroy(_loading.gameObject);
                ShowGui();
                StartAudience();
            }
            finally
            {
                _loading = null;
            }
        }

        AdHelper.ShowBanner();

        // Unsubscribed in OnDestroy, because this is a static event that would otherwise keep
        // calling a destroyed Gameplay.
        InAppPurchases.SubscriptionsChanged += OnSubscriptionUpdate;
    }


    /// <summary>
    /// Rebuilds the screen for the saved GameSession.State. It restarts the war and cataclysm
    /// visuals and music first, then creates the control object or dialog for that state.
    /// </summary>
    private void LoadSave()
    {
        #region Additional events checks

        if (GameSession.Current.Disasters.War.IsActive)
            StartWarEffect();

        var cataclysm = GameSession.Current.Disasters.Cataclysm;
        // On the result screen the VIP button and the cataclysm effect are not needed. The war
        // effect, however, is restored for any active war.
        if (GameSession.Current.State != GameSession.States.Result)
        {
            ShowVipButtonIfNoVipStatus();

            if (cataclysm.IsActive)
                StartCataclysmEffect(cataclysm.SubType == Disaster.SubTypes.Plague);
        }

        UpdateMusic();

        #endregion

        
        // The result state is restored directly. Any other state is restored only if
        // CheckLoseConditions reports no defeat; otherwise the defeat flow it opened takes the
        // place of the saved state.
        if (GameSession.Current.State == GameSession.States.Result || !CheckLoseConditions())
        {
            switch (GameSession.Current.State)
            {
                case GameSession.States.Audience:
                    StartAudience(GameSession.Current);
                    break;

                case GameSession.States.Question:
                    _loading = new GameObject("Question").AddComponent<QuestionControl>();
                    _loading.transform.parent = transform;
                    ((IGameState)_loading).LoadState(GameSession.Current);
                    break;

                case GameSession.States.Report:
                    _loading = new GameObject("Report").AddComponent<ReportControl>();
                    _loading.transform.parent = transform;
                    ((IGameState)_loading).LoadState(GameSession.Current);
                    break;

                case GameSession.States.Result:
                    HideGui();
                    DestroyAdsPlane();
                    _loading = new GameObject("ResultControl").AddComponent<ResultControl>();
                    _loading.transform.parent = transform;
                    ((IGameState)_loading).LoadState(GameSession.Current);
                    break;

                case GameSession.States.Passion:
                    // StateValues stores the passion faction's index and the speaker as numbers.
                    // They are cast back to ints to look up the faction and pick the dialog
                    // variant.
                    var passionFaction = GameSession.Current.Factions[(int)GameSession.Current.StateValues["Faction"].Value];
                    var who = (int)GameSession.Current.StateValues["Who"].Value;

                    GameplayHelper.ShowPassionDialog(passionFaction, who);
                    break;

                case GameSession.States.War:
                    GameplayHelper.ShowWarDialog();
                    break;

                case GameSession.States.Cataclysm:
                    GameplayHelper.ShowCataclysmDialog();
                    break;

                case GameSession.States.WarVictory:
                    GameplayHelper.ShowWarVictoryDialog();
                    break;

                case GameSession.States.Splash:
                    // Passing true reruns only the lose checks and the audience start, without
                    // advancing the turn a second time.
                    StartNextTurn(true);
                    break;

            }
        }
    }

    /// <summary>
    /// Shows the reward-video button and, when its cooldown has passed, the ad plane. Returns true
    /// only when a new button was created; it returns false if ads are off, the video is not
    /// available, or a button already exists.
    /// </summary>
    public bool ShowVideoAdsButtonIfAble()
    {
        if (Player.Instance.NoAds || !IsAbleToShowVungle)
            return false;

        // The plane is checked before the existing-button test, so a new plane can appear even
        // while the button from an earlier turn is still on screen.
        if (_lastVideoAdsPlane < GameSession.Current.Turns) CreateAdsPlane();

        if (_adsButton != null)
            return false;

        _adsButton = new GameObject("VideoAdsButton").AddComponent<KSpriteButton>();
        _adsButton.transform.parent = transform;
        _adsButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _adsButton.TextColor = Palette.DarkBack;
        _adsButton.FontPath = "Fonts/PT_Sans-Regular";
        _adsButton.FontSize = 38;
        _adsButton.NormalSpritePath = "LaunchVungle";
        _adsButton.NormalColor = Color.white;
        _adsButton.Text = "+" + Help.FormatMoney(GameConst.VUNGLE_BONUS);
        _adsButton.Load();
        _adsButton.Label.transform.localPosition = new Vector3(169, 5, -2);

        // The button is parented to an animated VIP prefab, which drives its attention effect. The
        // prefab sits on the left edge, GUI_TOP_SECOND below the top, and its mask is stretched by
        // 1.82 in x to cover the wider button.
        _adsAnimator = Instantiate(Resources.Load<VipButtonAnimation>("Prefabs/VIP"));
        _adsAnimator.transform.parent = transform;
        _adsAnimator.transform.position = new Vector3(DScreen.ZeroPoint.x - 1 + _adsButton.Size.x * 0.5f, DScreen.ZeroPoint.y + DScreen.Size.y - GameConst.GUI_TOP_SECOND, 0);
        _adsAnimator.Mask.transform.localScale = new Vector3(1.82f, 1, 1);
        _adsAnimator.FirstDelay = 4;

        _adsButton.transform.parent = _adsAnimator.transform;
        // Shifting left by half the width makes the animator's position the button's left edge.
        // Combined with the animator placement, this keeps the button flush with the screen's left
        // side.
        _adsButton.transform.localPosition = new Vector3(_adsButton.Size.x * -0.5f, 0, 0);
        _adsButton.OnPressed += OnVideoAdsPressed;

        Animations.FadeIn(_adsButton, 1, 1.2f);

        return true;
    }

    [ContextMenu("Create ADs plane")]
    private void CreateAdsPlane()
    {
        // Only one plane exists at a time. After DestroyAdsPlane, Unity's overloaded null
        // comparison treats the destroyed object as null, so a new plane can be made.
        if (_adsPlane != null) return;
        _adsPlane = Instantiate(Resources.Load<AdsPlane>("Prefabs/Plane"));
        
        // Spawns off the right edge of the screen and above center, at z -10 so it flies in front
        // of the HUD.
        _adsPlane.transform.position = new Vector3(DScreen.MaxPoint.x + 200, DScreen.Center.y + 400, -10);

        // Only the very first plane tapped goes through the free-money explanation dialog. Later
        // planes start the video directly.
        if (Player.Instance.ShowedFreeMoneyDialog)
            _adsPlane.TapGesture.Tapped += OnVideoAdsPressed;
        else
            _adsPlane.TapGesture.Tapped += OnFirstPlanePressed;

        // Restarts the cooldown, so the next plane can come only ADS_PLANE_DELAY turns after this
        // one appeared.
        _lastVideoAdsPlane = GameSession.Current.Turns + GameConst.ADS_PLANE_DELAY;
    }

    private void OnFirstPlanePressed(object sender, EventArgs e)
    {
        // Set before the dialog opens, so even if the player declines, later planes skip the
        // explanation.
        Player.Instance.ShowedFreeMoneyDialog = true;
        SceneController.Instance.DialogsPool.ShowDialog(
            Dialogs.MoneyPlaneDialog(res => 
            { 
                if (res == DialogResult.Ok)
                    OnVideoAdsPressed(sender, e);
            })
        );
    }

    private void OnVideoAdsPressed(object sender, EventArgs e)
    {
        // The callback's bool is true when the video was watched to the end. Only then is the
        // bonus paid; a skip is just logged to analytics.
        AdHelper.ShowRewaredVideo(
            "gameplay_earn_money", 
            res =>
            {
                Analytics.CustomEvent(
                    "video_dollar",
                    new Dictionary<string, object> { 
                        { "state", res ? "video_ticket_finished" : "video_ticket_skip" }
                    });

                if (res)
                    GetVideoMoney();
            });
    }

    [ContextMenu("Get video money")]
    private void GetVideoMoney()
    {
        // Records the payout turn for IsAbleToShowVungle's cooldown, then adds VUNGLE_BONUS to the
        // session money.
        _lastVideoAdsShowed = GameSession.Current.Turns;
        GameSession.Current.Money += GameConst.VUNGLE_BONUS;

        if (_adsButton != null)
        {
            // The floating bonus text starts just below the center of the ad button and flies to
            // the money counter. It is skipped when the reward came from the plane while no button
            // exists.
            GameplayHelper.ShowMoneyBonus(
                GameConst.VUNGLE_BONUS,
                _money.transform,
                _adsButton.transform.position + new Vector3(_adsButton.Size.x * 0.5f, -55, 0),
                TextLabel.VerticalAlignment.Top,
                TextLabel.HorizontalAlignment.Center);
          
        }

        DestroyVideoAdsButton();
        DestroyAdsPlane();
    }

    /// <summary>
    /// Stops the animation loop, fades the button out over 1.2 seconds, then destroys the animator,
    /// which takes the child button with it. Clearing _adsButton lets ShowVideoAdsButtonIfAble
    /// build a new one later.
    /// </summary>
    public void DestroyVideoAdsButton()
    {
        if (_adsAnimator != null)
            _adsAnimator.Autoplay = false;

        if (_adsButton != null)
            Animations.FadeOut(
                _adsButton, 0, 1.2f,
                () =>
                {
                    Destroy(_adsAnimator.gameObject);
                    _adsButton = null;
                });
    }

    public void DestroyAdsPlane()
    {
        if (_adsPlane == null) return;

        // Leaves a puff particle one unit in front of the plane's last position, so the plane
        // seems to vanish in smoke.
        Instantiate(Resources.Load<GameObject>("Particles/Puff")).transform.position = _adsPlane.transform.position.Translate(0,0, -1);
        Destroy(_adsPlane.gameObject);
    }
    #region PromoButtons

    /// <summary>
    /// Creates the VIP offer button in the top-right corner unless the market tutorial is pending,
    /// the player is already VIP, or the button exists. Returns whether it was created.
    /// </summary>
    public bool ShowVipButtonIfNoVipStatus()
    {
        if (Player.Instance.MarketTutorial || Player.Instance.Vip || _vipButton != null) return false;

        _vipButton = new GameObject("VipButton").AddComponent<KSpriteButton>();
        _vipButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _vipButton.NormalSpritePath = "VIP";
        _vipButton.NormalColor = Color.white;
        _vipButton.Load();

        _vipAnimator = Instantiate(Resources.Load<VipButtonAnimation>("Prefabs/VIP"));
        _vipAnimator.transform.parent = transform;
        // The right screen edge plus 1 minus half the button width puts the button flush with the
        // right side, on the same row as the video-ads button.
        _vipAnimator.transform.position = new Vector3(DScreen.ZeroPoint.x + DScreen.Size.x + 1 - _vipButton.Size.x * 0.5f, DScreen.ZeroPoint.y + DScreen.Size.y - GameConst.GUI_TOP_SECOND, 0);

        _vipButton.transform.parent = _vipAnimator.transform;
        _vipButton.transform.localPosition = Vector3.zero;

        _vipButton.OnPressed += (s, e) =>
            {
                SceneController.Instance.DialogsPool.ShowDialog(
                    Dialogs.VipSubscription(
                        res =>
                        {
                            // Whatever the dialog result, this re-checks VIP status, so the promo
                            // buttons go away if a subscription was just bought.
                            OnSubscriptionUpdate(null);
                        }));
            };

        Animations.FadeIn(_vipButton, 1, 1.2f);

        return true;
    }

    /// <summary>
    /// Works like DestroyVideoAdsButton: it stops the animation, fades the button out, then
    /// destroys the animator that holds it and clears _vipButton.
    /// </summary>
    public void DestroyVipButton()
    {
        if (_vipAnimator != null)
            _vipAnimator.Autoplay = false;

        if (_vipButton != null)
            Animations.FadeOut(
                _vipButton, 0, 1.2f,
                () =>
                {
                    Destroy(_vipAnimator.gameObject);
                    _vipButton = null;
                });
    }

    public void DestroyPromoButtons()
    {
        DestroyVideoAdsButton();
        DestroyVipButton();
    }
    #endregion

    #region Game states
    /// <summary>
    /// Virtual security killing. Getting rid of security
    /// </summary>
    public void KillSecurity()
    {
        GameSession.Current.SecurityBought = false;
        GameSession.Current.SecurityKilled = false;
        GameSession.Current.LastAudienceFaction = null;
        Player.Instance.SecurityKilled++;
        AchievementProgress.IncreaseBy("StoneWall", 1);
    }

    /// <summary>
    /// Opens the faction selection panel for a new turn, or restores it from a saved session. With
    /// checkEvents, a disorder, disaster or passion event takes the turn instead and no panel is
    /// built.
    /// </summary>
    public void StartAudience(GameSession session = null, bool checkEvents = false)
    {
        // A kill flagged in LoadQuestion during the previous turn is settled here, at the start of
        // the next audience.
        if (GameSession.Current.SecurityKilled)
            Instance.KillSecurity();

        // The || chain short-circuits, so at most one kind of event fires per turn. Disorders take
        // priority over disasters, and disasters over passions.
        if (checkEvents && (CheckDisorders() || CheckRandomEvents() || CheckPassions())) return;
        
        _loading = new GameObject("FractionsPanel").AddComponent<AudienceFactions>();
        _loading.transform.parent = transform;
        _loading.NativePosition(0.5f, 0.48f, -0.5f);
        if (session != null)
            ((AudienceFactions)_loading).LoadState(session);
        else 
            ((AudienceFactions)_loading).Load();
        
        ShowVideoAdsButtonIfAble();

        // The tutorials form an else-if chain, so at most one runs per audience. Consul must be
        // done before oil and oil before the market; the second-audience tutorial needs turn 2 or
        // later, and the quest tutorial needs turn 4 or later.
        if (Player.Instance.MainTutorial)
        {
            // Touch is disabled until the welcome coroutine starts its steps after the delay.
            SceneController.Instance.TouchEnabled = false;

            StartCoroutine(ShowMainTutorial(1));
        }
        else if (GameSession.Current.Turns > 1 && Player.Instance.SecondAudienceTutorial)
        {
            ShowSecondAudienceTutorial();
        }
        else if (!Player.Instance.ConsulTutorial && Player.Instance.OilTutorial)
        {
            ShowOilTutorial();
        }
        else if (!Player.Instance.OilTutorial && Player.Instance.MarketTutorial)
        {
            ShowMarketTutorial();
        }
        else if (GameSession.Current.Turns > 3 && Player.Instance.QuestTutorial)
        {
            QuestControl.Instance.ShowButton();
            QuestControl.Instance.Show();
        }
    }

    /// <summary>
    /// Loading Target.
    /// Special actions for killing Security and revolutions handled in specific methods
    /// </summary>
    /// <param name="target">Target to load</param>
    /// <param name="icon">Icon from previous state</param>
    public void LoadQuestion(Target target, KSprite icon = null)
    {
        // The Security target is handled as a Disorder. If security was bought, the attempt is
        // marked for the next StartAudience to clear and the turn moves on; otherwise the player
        // gets an assassination revolution.
        if (target.Id == (int)Target.StaticIds.Security)
        {
            if (GameSession.Current.SecurityBought)
            {
                GameSession.Current.SecurityKilled = true;
                ((Disorder)target).TurnsLeft = 0;
                Instance.StartNextTurn();
            }
            else
                SceneController.Instance.DialogsPool.ShowDialog(Dialogs.RevolutionDialog(true, RevolutionReason.AssassinationAttempt));

        }
        else if (target.Id == (int)Target.StaticIds.RedZone)
        {
            SceneController.Instance.DialogsPool.ShowDialog(Dialogs.RevolutionDialog(false, RevolutionReason.RedZone));
        }
        else
        {
            LoadNextQuestion(target, icon);
        }
    }

    /// <summary>
    /// Builds a question screen for the target. Audience counters go up only when the target is a
    /// faction, not a disorder.
    /// </summary>
    private void LoadNextQuestion(Target target, KSprite icon)
    {
        var question = new GameObject("Question").AddComponent<QuestionControl>();
        question.transform.parent = Instance.transform;
        question.Load(target, icon);

        if (target is Faction)
        {
            Player.Instance.SetAudienceCount(target as Faction, Player.Instance.GetAudienceCount(target as Faction) + 1);
            Player.Instance.SetTotalAudienceCount(target as Faction, Player.Instance.GetTotalAudienceCount(target as Faction) + 1);
        }
    }

    /// <summary>
    /// Checking all disasters and random events
    /// </summary>
    /// <returns>Returns `true` if some event happend or can happen.</returns>
    public bool CheckRandomEvents()
    {
        //Check current disasters as end
        var haveWarEnding = false;
        // First pass: every active disaster loses a turn. War ends in victory when the military
        // reaches reputation 10; a cataclysm ends once its turns run out.
        for (var i = 0; i < GameSession.Current.Disasters.Length; i++)
        {
            if (!GameSession.Current.Disasters[i].IsActive) continue;

            GameSession.Current.Disasters[i].TurnsLeft--;

            switch (GameSession.Current.Disasters[i].Type)
            {
                case Disaster.Types.War:
                    if (GameSession.Current.Factions.Military.Reputation >= 10)
                    {
                        EndWar();
                        GameplayHelper.ShowWarVictoryDialog();
                        haveWarEnding = true;
                    }
                    break;
                case Disaster.Types.Cataclysm:
                    if (GameSession.Current.Disasters[i].TurnsLeft <= 0)
                    {
                        StopCataclysmEffect();
                        GameSession.Current.Disasters.CompleteEvent(Disaster.Types.Cataclysm);
                    }
                    break;
            }
        }

        // A war victory already shows its dialog, so no new disaster is rolled in the same turn.
        if (haveWarEnding)
            return true;


        //Check disasters as start and running event
        for (var i = 0; i < GameSession.Current.Disasters.Length; i++)
        {
            var evnt = GameSession.Current.Disasters[i];

            if (evnt.IsActive) continue;

            if (GameSession.Current.Turns < evnt.AvailableFromTurn) continue;

            // SafeZone is decremented even when the test fails. A disaster with SafeZone 2 is
            // skipped for two turns and first rolled when SafeZone becomes -1, so the threshold
            // becomes ChanceToRoll plus ChanceIncreasing and grows by ChanceIncreasing on each
            // turn it misses.
            if (evnt.SafeZone-- > 0) continue;

            // rolling for event event
            if (Help.Random.NextDouble() > evnt.ChanceToRoll - evnt.SafeZone * evnt.ChanceIncreasing) continue;

            // The first disaster whose roll succeeds opens its dialog and ends the check, so only
            // one disaster can start per turn.
            switch (evnt.Type)
            {
                case Disaster.Types.War:
                    GameplayHelper.ShowWarDialog();
                    return true;

                case Disaster.Types.Cataclysm:
                    // A Random cataclysm is fixed to Plague or Casuality with equal odds when it
                    // starts. The saved SubType then drives StartCataclysmEffect on reload.
                    if (GameSession.Current.Disasters.Cataclysm.SubType == Disaster.SubTypes.Random)
                        GameSession.Current.Disasters.Cataclysm.SubType =
                            Help.Random.NextDouble() > 0.5 ? Disaster.SubTypes.Plague : Disaster.SubTypes.Casuality;

                    GameplayHelper.ShowCataclysmDialog();
                    AchievementProgress.IncreaseBy("Armageddon", 1);

                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mist is created once and parented to this object when the generator calls back. Plague adds
    /// drifting clouds; any other cataclysm adds rain.
    /// </summary>
    public void StartCataclysmEffect(bool isPlague)
    {
        if (_fog == null)
            _fog = GameplayHelper.GenerateMist(isPlague ? Palette.PlagueFog : Palette.Fog, () =>
            {
                _fog.transform.parent = transform;
            });

        if (isPlague)
            StartClouds();
        else
            StartRain();
    }

    /// <summary>
    /// Dispels the mist and stops whichever weather flag is set. The speed value is passed to the
    /// mist and the rain.
    /// </summary>
    public void StopCataclysmEffect(float speed = 1)
    {
        if (_fog != null)
            GameplayHelper.DispelMist(_fog, speed);

        if (_isRaining)
        {
            _isRaining = false;
            _rain.StopEffect(speed);
        }
        else if (_isClouds)
        {
            _isClouds = false;
            _clouds.StopEffect();
        }
    }

    public void StartRain()
    {
        if (_isRaining)
            return;

        _isRaining = true;

        // The rain particle system is instantiated on first use and kept, so later cataclysms only
        // recolor and restart it. It sits at z -9, in front of the playfield.
        if (_rain == null)
        {
            _rain = Instantiate(Resources.Load<GameObject>("Particles/Rain")).GetComponent<Rain>();
            _rain.transform.parent = transform;
            _rain.transform.Translate(0, 0, -9);
        }

        _rain.SetColor(Palette.CataclysmRain);
        _rain.StartEffect();
    }

    public void StartClouds()
    {
        if (_isClouds)
            return;

        _isClouds = true;

        if (_clouds == null)
        {
            _clouds = Instantiate(Resources.Load<GameObject>("Particles/Clouds")).GetComponent<Clouds>();
            _clouds.transform.parent = transform;
        }

        _clouds.StartEffect();
    }

    /// <summary>
    /// Ages every faction's disorder by one turn and clears those that have been resolved. It runs
    /// in StartNextTurn before the lose checks.
    /// </summary>
    public void UpdateDisorders()
    {
        for (var i = 0; i < GameSession.Current.Factions.Length; i++)
        {
            var f = GameSession.Current.Factions[i];

            // Jailed counts down on every faction each turn, with no floor. CheckDisorders acts
            // when it reaches exactly 0, and CheckPassions only considers factions whose value has
            // gone below 0.
            f.Jailed--;

            if (f.ActiveDisorder == null) continue;

            // During a war the military's disorder is frozen. Its timer does not tick and it
            // cannot be resolved.
            if (GameSession.Current.Disasters.War.IsActive && f == GameSession.Current.Factions.Military) continue;

            f.ActiveDisorder.TurnsLeft--;

            switch (f.ActiveDisorder.Type)
            {
                case Disorder.Types.Plot:
                    // A plot is resolved once the faction's reputation is back to at least 4, and
                    // it counts toward the plot achievements.
                    if (f.Reputation >= 4)
                    {
                        AchievementProgress.IncreaseBy("Plots", 1);
                        AchievementProgress.IncreaseBy("Conqueror", 1);
                        Player.Instance.PlotsRemoved++;
                        f.ActiveDisorder = null;
                    }

                    break;

                case Disorder.Types.Revolution:
                    if (f.Reputation >= 4)
                    {
                        f.ActiveDisorder = null;
                    }
                    break;

                case Disorder.Types.Attempt:
                    // An attempt clears only once TurnsLeft drops below 0. That is one turn after
                    // it reached 0, and only if it did not fire as a question in between.
                    if (f.ActiveDisorder.TurnsLeft < 0)
                    {
                        f.ActiveDisorder = null;
                        Player.Instance.AttempAvoided++;
                        AchievementProgress.IncreaseBy("Castro", 1);

                        if (Player.Instance.EndAttemptTutorial)
                        {
                            Player.Instance.EndAttemptTutorial = false;
                            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.AttemptEnd"), LangLibrary.GetTutorial("dictator_tutorial_20"));
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Starts new disorders and aftermaths, then picks one due disorder at random and opens it as a
    /// question. Returns true only when a question was opened.
    /// </summary>
    public bool CheckDisorders()
    {
        var disordersHappend = new List<Faction>();

        for (int i = 0; i < GameSession.Current.Factions.Length; i++)
        {
            var f = GameSession.Current.Factions[i];

            if (GameSession.Current.Disasters.War.IsActive && f == GameSession.Current.Factions.Military) continue;

            if (f.ActiveDisorder == null)
            {
                // Creation order per faction without a disorder: a faction jailed at least twice
                // whose sentence has run out revolts. One whose Jailed has just reached 0 gets an
                // attempt. Otherwise, a reputation of 3 or less starts a plot.
                if (f.JailedCounter >= 2 && f.Jailed <= 0)
                {
                    f.ActiveDisorder = new Disorder(Disorder.Types.Revolution);
                    f.JailedCounter = 0;
                }
                else if (f.Jailed == 0)
                    f.ActiveDisorder = new Disorder(Disorder.Types.Attempt);
                else if (f.Reputation <= 3)
                {
                    //reset passion
                    f.PopularPassion = 0;

                    f.ActiveDisorder = new Disorder(Disorder.Types.Plot);
                    // The plot lasts as many turns as the reputation, but at least one. For
                    // example, reputation 3 gives 3 turns, and reputation 0 gives 1.
                    f.ActiveDisorder.TurnsLeft = f.Reputation < 1 ? 1 : f.Reputation;
                    GameSession.Current.RedFactionsCount++;
                }
            }
            else if (f.ActiveDisorder.DisorderHappend)
            {
                // A disorder that has already happened becomes its aftermath type, if it has one.
                // It is not queued again in this turn.
                if (f.ActiveDisorder.Aftermath != null)
                    f.ActiveDisorder = new Disorder(f.ActiveDisorder.Aftermath.Value);
            }
            else if (f.ActiveDisorder.TurnsLeft <= 0 && !f.ActiveDisorder.ManualTrigger)
            {
                disordersHappend.Add(f);
            }
        }

        // No disorders in this turn
        if (disordersHappend.Count == 0)
            return false;

        // With one due disorder the index stays 0, and only with several is a random one drawn.
        // For example, 3 candidates give Random.Next(0, 3), which is 0 to 2.
        var disorder = disordersHappend.Count - 1;

        // Take random active disorder
        if (disorder > 0) disorder = Help.Random.Next(0, disordersHappend.Count);

        if (disordersHappend[disorder].ActiveDisorder.Type == Disorder.Types.Plot)
        {
            GameSession.Current.PlotsCount++;
            Player.Instance.TotalPlotsCount++;
        }

        GameSession.Current.LastAudienceFaction = null;
        LoadQuestion(disordersHappend[disorder]);

        return true;
    }

    #endregion

    #region Hide/show GUI

    /// <summary>
    /// Fades the counters to transparent, disables the menu button and store gesture, hides the
    /// bottom buttons and quest button, and removes the promo buttons.
    /// </summary>
    public void HideGui()
    {
        _money.RunAction(new ActionColorTo(Palette.WhiteTransparent, .5f));
        _coins.RunAction(new ActionColorTo(Palette.WhiteTransparent, 0.5f));
        _turns.RunAction(new ActionColorTo(Palette.WhiteTransparent, 0.5f));
        _menuButton.RunAction(new ActionOpacityTo(0, .5f));
        _menuButton.State = KButton.States.Disabled;

        OpenStoreGesture.enabled = false;
        ConsulButton.Hide();
        OilButton.Hide();

        QuestControl.Instance.HideButton();

        DestroyPromoButtons();
    }

    /// <summary>
    /// Restores the counters and the menu button. The store gesture stays off while the market
    /// tutorial is pending; the consul, oil and promo buttons are not brought back here.
    /// </summary>
    public void ShowGui()
    {
        _money.RunAction(new ActionColorTo(Color.white, .5f));
        _coins.RunAction(new ActionColorTo(Color.white, 0.5f));
        _turns.RunAction(new ActionColorTo(Color.white, 0.5f));
        _menuButton.RunAction(new ActionColorTo(Palette.GrayMid, 0.5f));
        _menuButton.State = KButton.States.Normal;

        OpenStoreGesture.enabled = !Player.Instance.MarketTutorial;

        QuestControl.Instance.ShowButton();
    }

    public void ShowConsulButton(Action callback = null)
    {
        // The two buttons share a spot, so the oil button must finish hiding before the consul
        // button shows.
        OilButton.Hide(() => ConsulButton.Show(callback));
    }

    public void ShowOilButton(Action callback = null)
    {
        ConsulButton.Hide(() => OilButton.Show(callback));
    }

    /// <summary>
    /// Snaps the bottom buttons back to GUI_BOTTOM, keeping their x and z, and repositions the
    /// quest button. The audience panel's hint is also moved when it is the current root control.
    /// </summary>
    public void FixGUI()
    {
        _menuButton.transform.position = new Vector3(_menuButton.transform.position.x, GameConst.GUI_BOTTOM,
            _menuButton.transform.position.z);

        ConsulButton.transform.position = new Vector3(ConsulButton.transform.position.x, GameConst.GUI_BOTTOM,
            ConsulButton.transform.position.z);

        OilButton.transform.position = new Vector3(OilButton.transform.position.x, GameConst.GUI_BOTTOM,
            OilButton.transform.position.z);

        QuestControl.Instance.FixPosition();

        if (RootControl == null)
            return;

        var af = RootControl as AudienceFactions;

        if (af == null)
            return;

        af.FixHintPosition();
    }
    #endregion

    #region Game flow control

    /// <summary>
    /// Checks every faction, that they have something interesting in options.
    /// Only one event can be per turn.
    /// </summary>
    /// <param name="goThrough">If true do not process anything</param>
    public void StartNextTurn(bool goThrough = false)
    {
        // The fee is read before it is reset, so the sound at the end can reflect the change this
        // turn applied.
        var fee = GameSession.Current.Fee;
        if (!goThrough)
        {
            GameSession.Current.Turns++;
            GameSession.Current.RateItDelay--;
            Player.Instance.TotalTurns++;
            _turns.IncreaseEffect();

            for (var i = 0; i < GameSession.Current.Factions.Length; i++)
            {
                // Each faction's passion grows by one per turn. Factions above 10 reputation are
                // recorded as having been gold, and those at 3 or less as having been red.
                GameSession.Current.Factions[i].PopularPassion++;
                if (GameSession.Current.Factions[i].Reputation > 10)
                    Player.Instance.SetWasGold(GameSession.Current.Factions[i]);
                if (GameSession.Current.Factions[i].Reputation <= 3)
                    Player.Instance.SetWasRed(GameSession.Current.Factions[i]);
            }

            // Applies this turn's fee to the money, then resets it to the default fee for the next
            // turn.
            GameSession.Current.Money += GameSession.Current.Fee;
            GameSession.Current.ResetFee();

            GameSession.Current.Fee = GameConst.DEFAULT_FEE;

            UpdateDisorders();
            UpdateMusic();
        }

        // Lose checks run after disorders were aged, and an audience starts only when none of them
        // ended the turn.
        if (!CheckLoseConditions())
        {
            StartAudience(checkEvents: true);
        }

        if (!goThrough)
        {
            if (fee < 0)
                SoundManager.Instance.PlaySfx("Audio/SFX/ui_money_decrease");
            else if (fee > 0)
                SoundManager.Instance.PlaySfx("Audio/SFX/ui_money_increase");

            AchievementProgress.IncreaseBy("Monarch", 1);
            AchievementProgress.IncreaseBy("Peace", 1);
        }
    }

    /// <summary>
    /// Picks one faction with passion of at least 10, no active disorder and Jailed below 0. During
    /// a war the military is excluded. Returns true if a passion dialog was shown.
    /// </summary>
    private bool CheckPassions()
    {
        if (GameSession.Current.Defeated) return false;

        List<Faction> havePassion = null;

        for (var i = 0; i < GameSession.Current.Factions.Length; i++)
        {
            var f = GameSession.Current.Factions[i];
            if (f.PopularPassion < 10 || f.ActiveDisorder != null || f.Jailed >= 0 || 
                (f.Id == GameSession.Current.Factions.Military.Id && GameSession.Current.Disasters.War.IsActive))
                continue;
            
            if (havePassion == null) havePassion = new List<Faction>();

            havePassion.Add(f);
            // Every qualifying faction has its passion reset, not only the one chosen, so the
            // others must build it up again.
            f.PopularPassion = 0;
            GameSession.Current.LastAudienceFaction = null;
        }

        if (havePassion == null) return false;

        var passionIndex = 0;

        if (havePassion.Count > 1) passionIndex = Help.Random.Next(havePassion.Count);

        // After the pick, every faction above 7 passion loses 4, for example 9 becomes 5. This
        // spaces out the next passion events.
        GameSession.Current.Factions.ForEach(fa =>
            {
                if (fa.PopularPassion > 7) fa.PopularPassion -= 4;
            });

        GameplayHelper.ShowPassionDialog(havePassion[passionIndex]);
        Player.Instance.PopularPassions++;
        AchievementProgress.IncreaseBy("TrueLeader", 1);

        return true;
    }

    /// <summary>
    /// Returns true and opens the matching screen when a faction's state ends the turn. A faction
    /// at REPUTATION_MAX_TWICE or more gets the overflow report. An attempt at reputation 3 or
    /// less, or a revolution whose time has run out, opens as a question.
    /// </summary>
    private bool CheckFactionsFatals()
    {
        for (var i = 0; i < GameSession.Current.Factions.Length; i++)
        {
            var f = GameSession.Current.Factions[i];

            if (f.Reputation >= GameConst.REPUTATION_MAX_TWICE)
            {
                var winReport = new GameObject("Report").AddComponent<ReportControl>();
                winReport.transform.parent = transform;
                // The report takes the faction's position in Factions.ORDER, not its loop index i.
                winReport.LoadOverflow(Array.IndexOf(Factions.ORDER, i), GameSession.Current);
                return true;
            }
            else if (f.ActiveDisorder != null &&
                     ((f.ActiveDisorder.Type == Disorder.Types.Attempt && f.Reputation <= 3) ||
                      (f.ActiveDisorder.Type == Disorder.Types.Revolution && f.ActiveDisorder.TurnsLeft <= 0)))
            {
                LoadQuestion(f.ActiveDisorder);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks faction fatals first, then a lost war when the military reaches 0 reputation during a
    /// war. Both return true. Money at 0 or below opens the buy-money dialog but still returns
    /// false, so the caller goes on.
    /// </summary>
    private bool CheckLoseConditions()
    {

        if (CheckFactionsFatals()) return true;

        if (GameSession.Current.Disasters.War.IsActive && GameSession.Current.Factions.Military.Reputation <= 0)
        {
            // The defeat dialog and the revolution dialog are queued together, in that order.
            SceneController.Instance.DialogsPool.ShowDialog(Dialogs.WarDefeatDialog(null));
            SceneController.Instance.DialogsPool.ShowDialog(Dialogs.RevolutionDialog(true, RevolutionReason.WarLost));

            Player.Instance.WarsDefeated++;
            return true;
        }

        if (GameSession.Current.Money <= 0)
        {
            SceneController.Instance.DialogsPool.ShowDialog(
                Dialogs.BuyMoney(
                    res =>
                    {
                        // Buying adds one million to the session money. Declining ends in a
                        // revolution, after a one-time tutorial step on the first refusal.
                        if (res == DialogResult.Ok)
                            GameSession.Current.Money += 1000000;
                        else if (Player.Instance.YouCanEarnTutorial)
                        {
                            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.YouCanEarn"),
                                LangLibrary.GetTutorial("dictator_tutorial_24"),
                                () =>
                                {
                                    Player.Instance.YouCanEarnTutorial = false;
                                    SceneController.Instance.DialogsPool.ShowDialog(Dialogs.RevolutionDialog(true, RevolutionReason.NotEnoughMoney));
                                });
                        }
                        else
                            SceneController.Instance.DialogsPool.ShowDialog(Dialogs.RevolutionDialog(true,
                                RevolutionReason.NotEnoughMoney));
                    }, GameSession.Current.BuyMoneyMultiplier));
        }

        return false;
    }
    #endregion

    #region Special events
    /// <summary>
    /// Opens the war report and starts the falling-bombs visuals.
    /// </summary>
    public void StartWar()
    {
        var winReport = new GameObject("Report").AddComponent<ReportControl>();
        winReport.transform.parent = transform;
        winReport.LoadWar();

        StartWarEffect();
    }

    public void StartWarEffect()
    {
        if (_isBombing)
            return;

        _isBombing = true;

        if (_bombShadows == null)
        {
            _bombShadows = new GameObject("FallingBombsEffect").AddComponent<FallingBombsEffect>();
            _bombShadows.Color = Palette.BombsShadows;
            _bombShadows.transform.parent = transform;
            // Places the emitter above the top of the screen, one bomb height up. The parent's
            // local offset is subtracted so the world position is right, and the emitter's center
            // is shifted by half its emission width.
            _bombShadows.transform.localPosition = new Vector3(_bombShadows.EmissionWidth * 0.5f - _bombShadows.transform.parent.localPosition.x, DScreen.MaxPoint.y + _bombShadows.BombSize.y - _bombShadows.transform.parent.localPosition.y, -10);
        }

        _bombShadows.EmissionEnabled = true;
    }

    /// <summary>
    /// Closes the war disaster, counts the victory and its achievement, and stops the bombs.
    /// </summary>
    public void EndWar()
    {
        GameSession.Current.Disasters.CompleteEvent(Disaster.Types.War);
        Player.Instance.WarsVictored++;
        AchievementProgress.IncreaseBy("Victory", 1);

        StopWarEffect();
    }

    public void StopWarEffect()
    {
        if (!_isBombing)
            return;

        _isBombing = false;

        // The bomb effect object is kept and only its emission is stopped, so StartWarEffect can
        // restart it without rebuilding it.
        _bombShadows.EmissionEnabled = false;
    }

    /// <summary>
    /// Chooses the background music by priority: war, then cataclysm, then warning if any faction
    /// is at 3 reputation or less, then default. The track restarts only when the choice differs
    /// from the current Bgm.
    /// </summary>
    public void UpdateMusic()
    {
        if (GameSession.Current.Disasters.War.IsActive)
        {
            if (Bgm != BGM.War)
            {
                Bgm = BGM.War;
                SoundManager.Instance.PlayMusic("Audio/BGM/Dictator_war_theme");
            }
        }
        else if (GameSession.Current.Disasters.Cataclysm.IsActive)
        {
            if (Bgm != BGM.Cataclysm)
            {
                Bgm = BGM.Cataclysm;
                SoundManager.Instance.PlayMusic("Audio/BGM/Dictator_disaster_theme");
            }
        }
        else
        {
            for (var i = 0; i < GameSession.Current.Factions.Length; i++)
                if (GameSession.Current.Factions[i].Reputation <= 3)
                {
                    if (Bgm != BGM.Warning)
                    {
                        Bgm = BGM.Warning;
                        SoundManager.Instance.PlayMusic("Audio/BGM/Dictator_warning_theme");
                    }
                    return;
                }

            if (Bgm != BGM.Default)
            {
                Bgm = BGM.Default;
                SoundManager.Instance.PlayMusic("Audio/BGM/ambient_music");
            }
        }
    }
    #endregion


    #region Tutorial
    /// <summary>
    /// Locks the audience panel and menu button, waits for the delay, then queues the welcome and
    /// audience steps. The last step clears the main tutorial flag and re-enables the panel
    /// buttons.
    /// </summary>
    private IEnumerator ShowMainTutorial(float delay)
    {
        (RootControl as AudienceFactions).DisableAllButtons();
        _menuButton.State = KButton.States.Disabled;
        yield return new WaitForSeconds(delay);

        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Welcome"), LangLibrary.GetTutorial("dictator_tutorial_01"), () =>
            {
                _menuButton.State = KButton.States.Normal;
            });
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Audience"), LangLibrary.GetTutorial("dictator_tutorial_06"), () =>
            {
                Player.Instance.MainTutorial = false;
                (RootControl as AudienceFactions).OnPreviewClose += () =>
                {
                    TutorialHand.Instance.Destroy();
                };

                EndTutorialAction();
            }, transform.position + new Vector3(200, 50));
    }

    private void ShowSecondAudienceTutorial()
    {
        // Cleared before the hand is shown, so this tutorial appears only once. The hand points
        // higher when the last audience was with the military.
        Player.Instance.SecondAudienceTutorial = false;
        var h = new GameObject("Hand").AddComponent<TutorialHand>();

        var v = GameSession.Current.LastAudienceFaction == GameSession.Current.Factions.Military ? new Vector3(200, 50) : new Vector3(0, -170);

        h.Load(transform.position + v);
        (RootControl as AudienceFactions).OnPreviewClose += () =>
        {
            TutorialHand.Instance.Destroy();
        };
    }

    private void ShowOilTutorial()
    {
        // The hand goes away when either the oil button is pressed or the audience preview is
        // closed, whichever comes first.
        Player.Instance.OilTutorial = false;
        var h = new GameObject("Hand").AddComponent<TutorialHand>();

        h.Load(OilButton.transform.position + new Vector3(0, TOP_UI_OFFSET), true);
        OilButton.OnPressed += EndOilTutorial;
        (RootControl as AudienceFactions).OnPreviewClose += () =>
        {
            EndOilTutorial(this, EventArgs.Empty);
        };
    }

    private void EndOilTutorial(object sender, EventArgs args)
    {
        // Unsubscribes itself, so the handler does not stay on the button after the tutorial.
        OilButton.OnPressed -= EndOilTutorial;

        if (TutorialHand.Instance != null)
            TutorialHand.Instance.Destroy();
    }

    private void ShowMarketTutorial()
    {
        // Turns on the store access that Start disabled for the tutorial. The tutorial flag itself
        // is cleared when the preview closes or the store is first tapped.
        OpenStoreGesture.enabled = true;
        _coins.ShowPlus();

        var h = new GameObject("Hand").AddComponent<TutorialHand>();

        h.Load(_coins.transform.position + new Vector3(-10, -20, 0), false);

        (RootControl as AudienceFactions).OnPreviewClose += () =>
        {
            Player.Instance.MarketTutorial = false;

            if (TutorialHand.Instance != null)
                TutorialHand.Instance.Destroy();
        };
    }

    /// <summary>
    /// Each read returns a new delegate that re-enables all buttons on the current audience panel.
    /// </summary>
    private Action EndTutorialAction
    {
        get { return () => (RootControl as AudienceFactions).EnableAllButtons(); }
    }
    #endregion

    #region BM

    /// <summary>
    /// The product list is not used; only the player's current VIP status decides. The VIP dialog
    /// also calls this with null after it closes.
    /// </summary>
    private void OnSubscriptionUpdate(InAppProduct[] products)
    {
        if (Player.Instance.Vip)
        {
            DestroyPromoButtons();
        }
    }

    private void OnDestroy()
    {
        InAppPurchases.SubscriptionsChanged -= OnSubscriptionUpdate;
    }

    #endregion

    #region IBackCatcher
    /// <summary>
    /// Back presses are ignored while the current root control is locked. Otherwise they open the
    /// same exit dialog as the menu button.
    /// </summary>
    public Action OnBackButtonPressed { get { return () =>
    {
        if (RootControl != null && (RootControl as KGUI).IsLocked)
        {
            return;
        }

        GoBack();
    };  } }

    /// <summary>
    /// Asks to confirm leaving. On Ok it removes any tutorial hand, then ends the game through
    /// GameplayHelper.
    /// </summary>
    private void GoBack()
    {
        SceneController.Instance.DialogsPool.ShowDialog(ExitGameDialog.Create(
            res =>
                {
                    if (res == DialogResult.Ok)
                    {
                        if (TutorialHand.Instance != null)
                            TutorialHand.Instance.Destroy();

                        GameplayHelper.EndGame();
                    }
                }));
    }
    #endregion

    /// <summary>
    /// Music themes tracked in Bgm, so that UpdateMusic can tell whether the track must change.
    /// </summary>
    public enum BGM
    {
        Default,
        Warning,
        War,
        Cataclysm,
        Prayers
    }
}
