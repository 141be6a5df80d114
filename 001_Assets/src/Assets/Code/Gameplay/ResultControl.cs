/*
 * Builds and runs the end-of-game result screen. Load stacks these rows in a centred StackPanel:
 * title, avatar, turn counter, best turns, money spent, mark text, share button, replay button and
 * exit button. It sorts them and then adjusts several rows by hand. It then registers itself as
 * the gameplay root, sets the session to the Result state, plays the entrance animations, updates
 * the best turn count, posts the leaderboard score, saves the player, shows an interstitial and
 * logs analytics. Replay, exit and the back button all go through OnClose before their scene
 * change. The icon index is stored in the session, so LoadState rebuilds the screen with the same
 * avatar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alpha;
using Hive.GameCenter;
using Action = System.Action;

public class ResultControl : KGUI, IGameState, IBackCatcher
{    
    private const int OFFSET = 60;

    private StackPanel _panel;    
    private KText _title;
    private ResultAvatar _avatar;
    private Counter _turnsCounter;
    private KText _bestTurns;
    private Counter _moneyCounter;
    private KText _mark;
    private SocialIconButton _shareButton;
    private KSimpleButton _againButton;
    private KSpriteButton _exitButton;
    /// <summary>
    /// Static, so it counts result screens across instances for the rotation in ShowInterstitial.
    /// </summary>
    private static int _adsCount = 0;
    /// <summary>
    /// Shared width for the mark text and replay button: 80% of the reference screen width.
    /// </summary>
    private static float _width = DScreen.RefSize.x * 0.8f;

    /// <summary>
    /// Cross-promo suppression taken on the first share; it is held until OnClose releases it.
    /// </summary>
    private Hive.LLSdk.ManualCrossPromoSuppressionStrategy _cps;

    /// <summary>
    /// Area captured for sharing, computed in Load after layout.
    /// </summary>
    public Rect ScreenshotRect;
    
    /// <summary>
    /// Avatar icon index; -1 lets the avatar pick one at random, and Load stores the index it used.
    /// </summary>
    int _icon = -1;
    
    public ResultControl()
        : base()
    {
    }
        
    public void Load(int i)
    {
        _icon = i;
        Load();
    }

    public override void Load()
    {        
        transform.Translate(DScreen.Center.x, DScreen.Center.y - 40, -0.2f);

        // Center panel
        _panel = gameObject.AddComponent<StackPanel>();
        // The panel sits on this same object, so its layout origin is this control's position.
        _panel.Offset = OFFSET;

        // Title
        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.Text = LangLibrary.GetText("Result.Title").ToFirstUpper();
        _title.Color = Color.white;
        _title.FontPath = "Fonts/PT_Sans-Regular";
        _title.FontSize = 48;
        _title.Load();              
        _panel.AddChild(_title); 

        // Avatar
        _avatar = new GameObject("Avatar").AddComponent<ResultAvatar>();
        // Keeps the index actually used so SaveState can persist it.
        _icon = _avatar.Load(_icon);                
        _panel.AddChild(_avatar);

        // Turns
        _turnsCounter = new GameObject("TurnsCounter").AddComponent<Counter>();
        _turnsCounter.Load(Color.white, "TurnsIcon", GameSession.Current.Turns);
        _panel.AddChild(_turnsCounter);

        // Best score
        _bestTurns = new GameObject("BestTurns").AddComponent<KText>();
        _bestTurns.FontPath = "Fonts/PT_Sans-Regular";
        _bestTurns.FontSize = 30;
        _bestTurns.Color = Palette.GreenLight;
        // Shows the best value stored before this session, since the session's turns are compared
        // and saved later in Load.
        _bestTurns.Text = string.Format("{0}: {1}", LangLibrary.GetText("Result.Best"), Player.Instance.MaxTurnsInOneSession);
        _bestTurns.Load();
        _panel.AddChild(_bestTurns);

        // Spent money
        _moneyCounter = new GameObject("MoneyCounter").AddComponent<Counter>();
        _moneyCounter.Load(Color.white, "MoneyIcon", GameSession.Current.MoneySpend);
        _panel.AddChild(_moneyCounter);

        // Mark
        if(string.IsNullOrEmpty(GameSession.Current.Mark))
            GameSession.Current.Mark = "Result.Nothing";

        // An empty session mark was replaced above with a default key, so GetText always receives
        // a key.
        _mark = new GameObject("Mark").AddComponent<KText>();
        _mark.Text = LangLibrary.GetText(GameSession.Current.Mark);
        _mark.Color = Color.white;
        _mark.FontPath = "Fonts/PT_Sans-Regular";
        _mark.FontSize = 30;
        _mark.MaxWidth = _width;
        _mark.Load();
        _panel.AddChild(_mark);

        // Share
        _shareButton = new GameObject("Facebook").AddComponent<SocialIconButton>();
        _shareButton.transform.parent = transform;
        // Sharing disables the icon button and takes a suppression on the first share only. It
        // captures ScreenshotRect from the world view and opens the share dialog with the text and
        // image, then re-enables the button.
        _shareButton.OnPressed += (object sender, EventArgs args) =>
        {
            _shareButton.Waiting = true;

            if(_cps == null)
            {
                _cps = new Hive.LLSdk.ManualCrossPromoSuppressionStrategy(true);
                Hive.LLSdk.AdvertisingManager.Instance.SuppressCrossPromo(_cps);           
            }

            SceneController.Instance.TakeScreenshot(ViewType.World, ScreenshotRect, (Texture2D tex) =>
            {
                int turns = GameSession.Current.Turns;
                // GetNumeral picks the text form for the turn count, and the count is also passed
                // as the format argument.
                string msg = string.Format(LangLibrary.GetNumeral(turns, "Share.Result"), turns);            
                msg += "\n" + AppProfile.Instance.GetApplicationPageUrl(AppUrlType.Distribution);

                Hive.Sharing.ShowDialog(msg, tex);

                _shareButton.Waiting = false;
            });           
            
        };
        _shareButton.Load();
        _panel.AddChild(_shareButton);

        // Again button
        _againButton = new GameObject("AgainButton").AddComponent<KSimpleButton>();
        _againButton.NormalColor = Palette.MoneyGreen;
        _againButton.TextColor = Color.black;
        _againButton.Text = LangLibrary.GetText("Result.Again").ToFirstUpper();
        _againButton.FontPath = "Fonts/PT_Sans-Regular";
        _againButton.FontSize = 40;
        _againButton.Size = new Vector2(_width, 115); 
        _againButton.Load();
        // Replay sends analytics first, then OnClose runs, then the game is reset and a fresh
        // Gameplay scene slides in from the left.
        _againButton.OnPressed += (object sender, EventArgs e) =>
        {
            GameplayHelper.SendResultAnalytiics("restart");

            OnClose(() =>
            {
                GameplayHelper.ShowCompactVipDialog(false);
                SoundManager.Instance.PlaySfx("Audio/SFX/ui_click_play");

                QuestControl.Instance.ShowButton(true);
                GameplayHelper.ResetGame(true);

                SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
            });
        };
        _panel.AddChild(_againButton);        

        // Exit button
        _exitButton = new GameObject("ExitButton").gameObject.AddComponent<KSpriteButton>();
        _exitButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _exitButton.NormalSpritePath = "ExitIcon";
        _exitButton.NormalColor = _exitButton.DisabledColor = Color.white;
        _exitButton.Load();
        // Exit sends its analytics inside the close callback, after OnClose has run.
        _exitButton.OnPressed += (object sender, EventArgs e) =>
        {
            OnClose(() =>
            {
                GameplayHelper.SendResultAnalytiics("home");

                GoToMainMenu();
            });
        };
        _panel.AddChild(_exitButton);

        // Arrange
        _panel.Sort();
        
        // Manual offsets after Sort pull rows up. Without the no-ads purchase, replay and exit
        // move 50 more, so with ads the exit button ends 100 units above its sorted spot.
        bool noAds = Player.Instance.NoAds;
        float noAdsDelta = noAds ? 0 : 50;
        _bestTurns.transform.Translate(0, 25, 0);
        _moneyCounter.transform.Translate(0, 10, 0);
        _againButton.transform.Translate(0, 40 + noAdsDelta, 0);
        _exitButton.transform.Translate(-70, 50 + noAdsDelta, 0);
        // The share button goes 140 units right of the exit button on the same row, so the two sit
        // at x -70 and +70.
        _shareButton.transform.localPosition = (_exitButton.transform.localPosition + new Vector3(140, 0, 0));
        
        // Spans the reference width minus 2 units per side. It starts 67.5 above the share
        // button's world y, and its height is the panel height minus 270. yMax is then clamped to
        // one unit below the reference height.
        ScreenshotRect = new Rect(2, _shareButton.transform.position.y + 57.5f + 10, (DScreen.RefSize.x - 4), _panel.Size.y - 230 - OFFSET + 20);
        ScreenshotRect.yMax = Mathf.Min(ScreenshotRect.yMax, DScreen.RefSize.y - 1);

        base.Load();
        
        // Close clears this only if it still points here.
        Gameplay.Instance.RootControl = this;
        GameSession.Current.State = GameSession.States.Result;
        
        AnimateIn();

        // The best record is raised only when this session beats it.
        if(Player.Instance.MaxTurnsInOneSession < GameSession.Current.Turns)
            Player.Instance.MaxTurnsInOneSession = GameSession.Current.Turns;
        
        GameCenter.Leaderboards.SetScore(Leaderboards.Turns, GameSession.Current.Turns);
        GameCenter.Synchronize(null);

        Player.Instance.SaveToFile();

        ShowInterstitial();

        UnityEngine.Analytics.Analytics.CustomEvent("session_number", new Dictionary<string, object>
        {
            { "session_number", Player.Instance.TotalSessions - 1 }
        });

        GameSession.Current.ResultReadyToSend = true;
    }

    /// <summary>
    /// Registers for back-button handling and flips the avatar icon in at 0.1. The loop flips in
    /// every child except the last at delays 0.5, 0.6 and so on, stepping 0.1. The exit button,
    /// added last, gets the next step, and when it finishes the crown drops onto this avatar.
    /// </summary>
    void AnimateIn()
    {
        BackButtonHelper.Instance.Add(this);
        
        int i = 5;
        _avatar.AnimateIn(0.1f);
        for(int k = 0; k < _panel.ChildsCount - 1; ++k)        
            Animations.HorizontalFlipIn(_panel.GetChild(k), 0.1f * (i++));

        Animations.HorizontalFlipIn(_exitButton, 0.1f * (i++), () => _avatar.LoadCrown(true));
    }

    [ContextMenu("Test FB friend avatar")]
    void TestAvatar()
    {
        // Editor menu check of the friend layout using a resource texture and 99 turns.
        _avatar.LoadFriend(Resources.Load<Texture2D>("Textures/TestFB"), 99);
    }
    
    public override void Close(Action callBack)
    {
        // Clears the root only if it is still this control, so a newer root is not removed.
        if(ReferenceEquals(Gameplay.Instance.RootControl, this))
            Gameplay.Instance.RootControl = null;
        
        base.Close(callBack);
    }

    #region IGameState implementation
    
    public void SaveState(GameSession session)
    {
        session.AddValue("Icon", _icon);
    }
    
    public void LoadState(GameSession session)
    {
        // Restores the index written by SaveState; the stored value must be a boxed int.
        int i = (int)session.StateValues["Icon"].Value;
        Load(i);
    }
    #endregion

    private void GoToMainMenu()
    {        
        GameplayHelper.ShowCompactVipDialog(false);

        SoundManager.Instance.PlayMusic("Audio/BGM/Dictator_menu_theme_loud");
        SceneTranslatorManager.Instance.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Right));

        QuestControl.Instance.TryShow(false);
    }
    #region IBackCatcher implementation
    /// <summary>
    /// Returns a new closure on each read; back closes like exit but sends no analytics.
    /// </summary>
    public Action OnBackButtonPressed
    {
        get
        {
            return () =>
            {
                OnClose(() =>
                {
                    GoToMainMenu();
                });
            };
        }
    }
    #endregion

    /// <summary>
    /// The close path shared by replay, exit and back. It releases the share suppression, disables
    /// the replay and share buttons and stops the crown animation. It leaves back-button handling,
    /// and only then runs the given action.
    /// </summary>
    void OnClose(Action closeAction)
    {
        if(_cps != null)
        {
            _cps.Release();
            _cps = null;
        }

        _againButton.State = KButton.States.Disabled;
        _shareButton.State = KButton.States.Disabled;

        if(_avatar.RecordCrown != null)
            _avatar.RecordCrown.StopAllActions();

        BackButtonHelper.Instance.Free(this);

        if(closeAction != null)
            closeAction();
    }

    private void ShowInterstitial()
    {
        // The pre-increment counts this screen first. With a period of 3, the 3rd, 6th and later
        // multiples show the cross-promo interstitial, and every other screen shows the regular
        // one tagged gameplay_end_game.
        if(++_adsCount % GameConfigService.TapdaqPeriodOnResult == 0)
            AdHelper.ShowCrossPromoInterstitial();
        else
            AdHelper.ShowInterstitial("gameplay_end_game");
    }
}
