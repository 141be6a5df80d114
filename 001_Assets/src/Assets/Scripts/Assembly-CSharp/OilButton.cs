/*
 * A round button that tracks oil derrick construction in four quarter sprites, one per turn of
 * building, and then pays money each turn. Pressing it opens a purchase dialog when there are no
 * derricks, or else a timed hint cloud. Buying sets the last-payment turn and animates progress.
 * Mine, called after Show flips the button in, builds the missed steps or pays for elapsed turns.
 * Construction state lives in GameSession.Current (OilBuildProgress, OilLastPayment), and
 * OilLastPayment is -1 when there are no derricks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Alpha;

public class OilButton : KSpriteButton {
  // Private
  private KSprite[] _progress;
  private static readonly Vector3 BONUS_OFFSET = new Vector3(0f, 40f, -0.2f);

  private DerrickAnimator _animator;
  private bool _isReady;
  private TalkCloud _hint;
  /// <summary>
  /// float.MinValue means no hint timer is running; Update does nothing until the press handler
  /// sets a lifetime.
  /// </summary>
  private float _hintLifetime = float.MinValue;
  private const float HINT_ALIVE = 4f;

  public bool IsShown { get; set; }

  public override int SortingOrder {
    get { return base.SortingOrder; }
    set {
      base.SortingOrder = value;
      // Progress sprites are created only in Load, so before that the array holds nulls and must
      // not be touched.
      if (_isLoaded) {
        foreach (KSprite t in _progress)
          t.SortingOrder = value;
      }
    }
  }

  public override int Layer {
    get { return base.Layer; }
    set {
      base.Layer = value;
      if (_isLoaded) {
        foreach (KSprite t in _progress)
          t.Layer = value;
      }
    }
  }

  protected override void Awake () {
    // One slot per quarter of the ring, matching DERRICK_CYCLE_LENGTH + 1 build steps (indices
    // 0..3).
    _progress = new KSprite[4];

    base.Awake ();
  }

  public override void Load () {
    CollectionPath = "Atlases/Gameplay/Gameplay";
    NormalSpritePath = "Round";
    NormalColor = Palette.RoundButton;
    DisabledColor = Palette.RoundButton;
    ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_oilrig_click");
    OnPressed += (sender, e) => {
      if (GameSession.Current.OilLastPayment > 0) {
        if (_hint == null) {
          // Before the derricks are ready, the hint shows the turns left as 4 - progress, so
          // progress 1 gives 3.
          _hint = TalkCloud.Create (gameObject, _isReady? string.Format(LangLibrary.GetText("Oil.IncomeHint"), Help.FormatMoney(GameConst.DERRICKS_BONUS)) : string.Format(LangLibrary.GetText("Oil.WillBeReady"), DERRICK_CYCLE_LENGTH + 1 - GameSession.Current.OilBuildProgress), new Vector3(0f, Size.y * 0.5f + 13f, -0.5f), true, true, false, true, tk2dBaseSprite.Anchor.LowerCenter);
          _hint.Content.transform.localPosition = new Vector3(0f, 44f, -2f);
          _hint.AnimateIn();
        }
        _hintLifetime = HINT_ALIVE;//Помнит, когда выскочили с подсказкой
        return;
      }
      Alpha.SceneController.Instance.DialogsPool.ShowDialog (Dialogs.BuyOilDerrick (res => {
        // Positive is the money purchase, Negative is the gems purchase, and anything else counts
        // as an exit.
        var value = res == DialogResult.Positive? "purchased_money" : res == DialogResult.Negative? "purchased_gems" : "exit";
        Analytics.CustomEvent("oil_derrick", new Dictionary<string, object> {
          {"state", value},
        });

        if (res == DialogResult.Cancel)
        {
          return;
        }
        // Paying with gems (Negative) builds instantly.
        ActivateDerricks(res == DialogResult.Negative);
      }));
    };
    for (int i = 0; i < _progress.Length; i++) {
      _progress [i] = new GameObject (i.ToString ()).AddComponent<KSprite> ();
      _progress [i].transform.parent = gameObject.transform;
      // Quarters already built are fully visible and the rest stay transparent until
      // AnimateProgress fades them in.
      _progress [i].Color = new Color (1f, 1f, 1f, i < GameSession.Current.OilBuildProgress ? 1 : 0);
      _progress [i].transform.localPosition = GetProgressPosition (i);
      _progress [i].transform.Rotate (0f, 0f, -90 * i);
      _progress [i].ActionsLocalMode = true;
      _progress [i].Load ("Atlases/Gameplay/Gameplay", "DerrickProgress");
    }
    base.Load ();
    GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/DerrickButton"));
    go.transform.parent = transform;
    go.transform.localPosition = new Vector3 (0f, 0f, -0.1f);
    _animator = go.GetComponent<DerrickAnimator> ();
    // Progress 4 means the cycle is complete, so a reloaded session resumes the pumping animation
    // right away.
    if (GameSession.Current.OilBuildProgress > DERRICK_CYCLE_LENGTH) {
      _isReady = true;
      _animator.StartAnimation ();
    }
  }

  // Update is called once per frame
  void Update () {
    if (_hintLifetime == float.MinValue)
      return;
    if (_hintLifetime <= 0) {
      _hintLifetime = float.MinValue;
      // Reached when the countdown runs out or when Hide forces the lifetime to zero.
      _hint.Destroy (null);
      _hint = null;
      return;
    }
    _hintLifetime -= Time.deltaTime;
  }

  Vector3 GetProgressPosition (int i, int offset = 3) {
    // Places quarter i in its own quadrant: 0 at (+,+), 1 at (+,-), 2 at (-,-), 3 at (-,+), scaled
    // by offset.
    return new Vector3 (offset * (i < 2 ? 1 : -1), offset * (i > 0 && i < 3 ? -1 : 1), 0f);
  }

  bool AnimateProgress (System.Action callBack = null) {
    // Returns false once all four quarters are built, and callers use that to count surplus turns.
    if (GameSession.Current.OilBuildProgress > DERRICK_CYCLE_LENGTH)
      return false;
    // The sprite starts 30 units out at triple size and bounces back to its slot after a 1 s
    // delay.
    _progress [GameSession.Current.OilBuildProgress].transform.localPosition = GetProgressPosition (GameSession.Current.OilBuildProgress, 30);
    _progress [GameSession.Current.OilBuildProgress].transform.localScale = new Vector3 (3f, 3f, 3f);
    _progress [GameSession.Current.OilBuildProgress].RunAction (new ActionSequence (new ActionDelay (1f), new ActionEaseBounceOut (new ActionUnion (new ActionPositionTo (GetProgressPosition (GameSession.Current.OilBuildProgress), 0.5f), new ActionScaleTo (1f, 0.5f)))));
    _progress [GameSession.Current.OilBuildProgress].RunAction (new ActionSequence (new ActionDelay (1.2f), new ActionCallFunc (f => {
      HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
    }
    )));
    // The callback fires after 1 s, when OilBuildProgress has already been incremented below.
    _progress [GameSession.Current.OilBuildProgress].RunAction (new ActionSequence (new ActionDelay (1f), new ActionCallFunc (_ => {
      if (callBack != null)
        callBack ();
    }), new ActionEaseBounceOut(new ActionColorTo (Color.white, 0.5f)
      )));
    GameSession.Current.OilBuildProgress++;
    return true;
  }

  private const int DERRICK_CYCLE_LENGTH = 3; // before income.

  void ActivateDerricks (bool instant = false) {
    // Sets the payment turn so Mine counts elapsed turns from the purchase.
    GameSession.Current.OilLastPayment = GameSession.Current.Turns;
    if (instant) {
      // Three steps plus Build reach progress 4, and Build's callback then marks the derricks
      // ready.
      AnimateProgress (null);
      AnimateProgress (null);
      AnimateProgress (null);
      Build();
    } else {
      AnimateProgress (() => {
        SoundManager.Instance.PlaySfx ("Audio/SFX/ui_oilrig_work", false);
      });
    }
  }

  [ContextMenu("Destroy Oil Derricks")]
  public void DestroyDerricks () {
    GameSession.Current.OilLastPayment = -1;
    _isReady         = false;
    GameSession.Current.OilBuildProgress = 0;
    _animator.StopAnimation ();
    for (int i = 0; i < _progress.Length; i++) {
      // The for-loop variable is shared by all iterations, so each closure needs its own copy for
      // its sprite index.
      int j = i;
      _progress [j].transform.parent = null;
      // Sprites fly off with a stagger of 0.2 s each and return to their slots as transparent red,
      // ready to fade in again.
      Animations.BlowRight (_progress [j], j * 0.2f, transform.position.z - 0.1f, () => {
        _progress [j].Color = new Color (Palette.Red.r, Palette.Red.g, Palette.Red.b, 0f);
        _progress [j].transform.parent = transform;
        _progress [j].transform.localRotation = Quaternion.Euler (0, 0, -90 * j);
        _progress [j].transform.localPosition = GetProgressPosition (j);
      });
    }
    if (Alpha.Player.Instance.CataclysmDestroysDerricksTutorial) {
      TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.CataclysmDestroyOil"), LangLibrary.GetTutorial("dictator_tutorial_32"));
      Alpha.Player.Instance.CataclysmDestroysDerricksTutorial = false;
    } 

  }
  
  public void Show(System.Action callback = null) {
    if (IsShown) {
      if (callback != null)
        callback();
      return;
    }
    IsShown = true;
    gameObject.SetActive(true);
    StopAllActions();
    State = States.Normal;
    // Income is collected each time the button finishes appearing.
    Animations.VerticalFlipIn(this, 0f, () => {
      Mine();
      if (callback != null)
        callback();
    });
  }

  public void Hide(System.Action callback = null) {
    if (!IsShown) {
      if (callback != null)
        callback();
      return;
    }

    IsShown = false;
    StopAllActions();
    State = States.Disabled;
    Animations.VerticalFlipOut(this, 0f, null, () => {
      if (callback != null)
        callback();
      gameObject.SetActive(false);
    }, 0.3f);

    if (_hint != null) {
      // Zero lifetime makes the direct Update call destroy the hint now instead of waiting.
      _hintLifetime = 0f;
      Update();
    }
  }

  public void HideImmediate() {
    IsShown = false;
    StopAllActions();
    State = States.Disabled;
    // Leaves the button collapsed on x, with no flip animation.
    transform.localScale = new Vector3 (0f, 1f, 1f);
    gameObject.SetActive(false);
  }

  // Вернулось true, если ещё не готово
  bool Build () {
    return AnimateProgress(() => {
      // The check runs inside the delayed callback, after the increment, so it sees the new
      // progress.
      if (!_isReady && GameSession.Current.OilBuildProgress > DERRICK_CYCLE_LENGTH) { // if first time build
        _animator.StartAnimation ();
        _isReady = true;
        GameSession.Current.OilLastPayment = GameSession.Current.Turns;
        Instantiate (Resources.Load<GameObject> ("Particles/Puff")).transform.position = gameObject.transform.position;
        SoundManager.Instance.PlaySfx ("Audio/SFX/event_oil_filled", false);

        Alpha.Player.Instance.OilDerricks++;
        AchievementProgress.IncreaseBy("OilKing", 1);
        AchievementProgress.IncreaseBy ("BlackGold", 1);
      } else {
        SoundManager.Instance.PlaySfx ("Audio/SFX/ui_oilrig_work", false);
      }
    });
  }

  public void Mine () {
    if (GameSession.Current.OilLastPayment < 0 || GameSession.Current.Turns - GameSession.Current.OilLastPayment <= 0) { //Get sure that 1 turn elapsed
      return;
    }
    if (!_isReady) { // if not ready yet
      // Step loop: with 3 turns elapsed and progress 2, Build runs 3 times; steps to 3 and 4
      // succeed and the third returns false, so one turn is paid as money.
      int turnsWithoutOil = GameSession.Current.Turns - GameSession.Current.OilLastPayment + 1;
      GameSession.Current.OilLastPayment = GameSession.Current.Turns;
      int toWaste = 0;
      while (turnsWithoutOil > 1) {
        turnsWithoutOil--;
        if (!Build())
          toWaste++;
      }
      if (toWaste > 0) 
        MoneyBonus (toWaste);

    } else {
      if (GameSession.Current.Turns - GameSession.Current.OilLastPayment > 0) 
          MoneyBonus (GameSession.Current.Turns - GameSession.Current.OilLastPayment);
      GameSession.Current.OilLastPayment = GameSession.Current.Turns;
    }
  }

  void MoneyBonus (int multiplier) {
    // The total is added to session money, the player's oil earnings and the EarthGold
    // achievement.
    int value = GameConst.DERRICKS_BONUS * multiplier;
    GameplayHelper.ShowMoneyBonus (value, transform, transform.position + BONUS_OFFSET);
    GameSession.Current.Money += value;
    Alpha.Player.Instance.MoneyFromOil += value;
    AchievementProgress.IncreaseBy ("EarthGold", value);
  }
}
