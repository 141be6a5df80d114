/*
 * Runs the end-of-turn report screen. It builds a header showing the turn's fee, a table with one
 * row per faction and a continue button. It applies the reputation changes from an answer, a
 * cataclysm, a plague or a war to the session's factions and to GameSession.Current.Fee. Every
 * public Load variant passes through the private Load, which sets up the widgets and changes the
 * session. Load then either starts UpdatePanel itself or leaves that to a callback or coroutine
 * from the caller. UpdatePanel runs a coroutine that reveals each row's change, then plague
 * losses, money bonuses, tutorials and the overflow check, while IsLocked is set. SaveState and
 * LoadState keep the per-row changes so the screen can be rebuilt without charging fees again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alpha;
using Hive.NativeDialogs;
using UnityEngine;
using Action = System.Action;

public class ReportControl : KGUI, IGameState
{
  /// <summary>
  /// DELAY is the stagger unit for the flip and drop animations here; with six rows the continue
  /// button finishes appearing after DELAY * (6 + 2) = 0.8 s.
  /// </summary>
  private const float DELAY = .1f;
  private const int CONT_BUTTON_MARGIN = 30;
  private const int BUTTON_HEIGHT = 145;

  /// <summary>
  /// Extra reputation deltas, indexed by faction, that the fee loop adds and an active plague
  /// applies after the main changes; Load fills it with zeros when no cataclysm or plague load has
  /// set it.
  /// </summary>
  private int[] _plagueRep;

  private ReportHeader _header;
  private ReportTable _table;

  private KFullwidthButton _continueButton;
  private KSpriteButton _hintButton;

  public ReportControl() { }

  /// <summary>
  /// Throws so the screen can only be built through overloads that supply report data.
  /// </summary>
  public override void Load()
  {
    throw new NotSupportedException("Loading ReportControl without parameters doesn't supported!");
  }

  public void Load(Answer answer, bool isActiveConsul = false)
  {
    Load(answer, isActiveConsul, null);
  }

  public void LoadCataclysm()
  {
    // Grows by DELAY for each removed cross so the crosses blow away one after another.
    var delay = DELAY;
    _plagueRep = new int[6];
    for (var i = 0; i < 6; i++)
      _plagueRep[i] = Math.Min(0, 10 - GameSession.Current.Factions[i].Reputation);
    // manualUpdate is set, so Load does not animate the changes; this callback runs once the
    // continue button has flipped in.
    Load(null, false, null, true, null, true, () =>
    {
      GameSession.Current.Factions.ForEach(f =>
      {
        if (f.Reputation >= 10)
          f.Reputation = 10;
      });
      for (var i = 0; i < _table.Length; i++)
      {
        // Items from index 10 onward are the crosses above 10.
        if (_table[i].Items.Count <= 10)
          continue;
        while (_table[i].Items.Count > 10)
        {
          var cross = _table[i].Items[10];
          _table[i].Items.RemoveAt(10);
          // Detached from the row before its animation, and destroyed when BlowRight completes.
          cross.transform.parent = null;
          _table[i].DecreseCounter();
          Animations.BlowRight(cross, delay += DELAY, _table[i].transform.position.z - DELAY, () =>
          {
            Destroy(cross.gameObject);
          });
        }
        _table[i].MovePanelDown(delay + .6f);
      }
      // All-zero deltas make UpdatePanelAsync skip every row change and go straight to the plague,
      // bonus and tutorial handling.
      StartCoroutine(DelayedUpdate(delay + 1f, new Answer{Reputation = new int[6]}));
    });
  }

  private IEnumerator DelayedUpdate(float delay, Answer? a, bool fromPlague = false)
  {
    yield return new WaitForSeconds(delay);

    UpdatePanel(a, fromPlague);
  }

  public void LoadPlague()
  {
    var cachedDelay = DELAY;
    // Every faction loses one point. The same -1 pattern feeds the fee loop in Load, which may
    // also add random plague hits to it.
    _plagueRep = new [] { -1, -1, -1, -1, -1, -1 };
    Load(null, false, null, true, null, true, null);
    // Reputation is lowered only after Load has built the table and computed the fee; the panel
    // animates the -1 when DelayedUpdate fires.
    GameSession.Current.Factions.ForEach(f => f.Reputation--);
    StartCoroutine(DelayedUpdate(cachedDelay + 1f, new Answer{Reputation = new [] { -1, -1, -1, -1, -1, -1 }}, true));
  }

  public void LoadPassion(Faction passionFaction, Answer a, bool isPositive)
  {
    // The passion faction is highlighted only for a positive result.
    Load(a, false, isPositive ? passionFaction : null);
  }

  public void LoadWar()
  {
    // A null answer with manualUpdate false makes Load call UpdatePanel, which takes the war
    // branch.
    Load(null, false, null, false);
  }

  /// <summary>
  /// answer holds reputation deltas indexed by faction. changes holds saved deltas that are shown
  /// without live animation. calculateFee false skips every fee change. callBack runs after the
  /// continue button flips in.
  /// </summary>
  private void Load(Answer? answer, bool isActiveConsul, Faction passionFaction, 
    bool manualUpdate = false, int[] changes = null, bool calculateFee = true, Action callBack = null)
  {
    transform.position = new Vector3(0f, 0f, -5f);

    var headerOffset = GameConst.GUI_TOP_SECOND - 57f;

    _continueButton = new GameObject("ContinueButton").AddComponent<KFullwidthButton>();
    _continueButton.transform.parent = transform;
    _continueButton.transform.localPosition = new Vector3(DScreen.Center.x, GameConst.GUI_BOTTOM, -.3f);
    _continueButton.Size = new Vector3(DScreen.Size.x - CONT_BUTTON_MARGIN - 200f, BUTTON_HEIGHT - CONT_BUTTON_MARGIN, 0f);
    _continueButton.FontPath = "Fonts/PT_Sans-Regular";
    _continueButton.NormalColor = Palette.Green;
    _continueButton.FontSize = 40;
    _continueButton.Text = LangLibrary.GetText("Game.Next");
    _continueButton.ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_stats_window_disappear");
    _continueButton.Load();
    // Stays disabled until the update coroutine or a restore path enables it, so the player cannot
    // leave mid-animation.
    _continueButton.State = KButton.States.Disabled;
    _continueButton.IsManualFlip = true;
    _continueButton.OnPressed += OnContinueButtonPressed;

    _header = new GameObject("Header").AddComponent<ReportHeader>();
    _header.transform.parent = transform;
    _header.Load(GameSession.Current.Fee);
    _header.transform.localPosition = new Vector3(DScreen.Center.x, DScreen.MaxPoint.y - headerOffset -
                                                                    _header.Size.y * .5f, -.1f);

    _hintButton = new GameObject("HintButton").AddComponent<KSpriteButton>();
    _hintButton.transform.parent = _header.transform;
    _hintButton.transform.localPosition = new Vector3(-241, 0, -.1f);
    _hintButton.CollectionPath = "Atlases/Gameplay/Gameplay";
    _hintButton.NormalSpritePath = "HintIcon";
    _hintButton.NormalColor = Palette.Gray;
    _hintButton.OnPressed += (sender, args) => ReputationTutorial.Create(_header.gameObject,
      new Vector3(_hintButton.transform.localPosition.x + 3, _hintButton.transform.localPosition.y - 30, 0));
    _hintButton.Load();

    // Splits the space between the header and the button evenly across the factions.
    // FactionReport.Height is static, so every row and ReportTable.Height share this value.
    FactionReport.Height = (int) ((DScreen.Size.y - GameConst.GUI_BOTTOM - headerOffset -
                             20f - _continueButton.Size.y * .5f - _header.Size.y + DScreen.ZeroPoint.y) /
                            GameSession.Current.Factions.Length);
    
    if (isActiveConsul)
    {
      // Clones the array so that zeroing negatives for the consul leaves the caller's data
      // unchanged; Answer is a value type, but Reputation is a shared array.
      answer = new Answer { Text = answer.Value.Text, Mark = answer.Value.Mark, Cost = answer.Value.Cost, Reputation = (int[])answer.Value.Reputation.Clone() };
      for (var i = 0; i < GameSession.Current.Factions.Length; i++)
      {
        if (answer.Value.Reputation[i] < 0)
          answer.Value.Reputation[i] = 0;
      }
    }

    var isLive = changes == null;

    _table = new GameObject("Table").AddComponent<ReportTable>();
    _table.transform.parent = transform;
    _table.transform.localPosition = new Vector3(DScreen.Center.x, 
      DScreen.MaxPoint.y - headerOffset - _header.Size.y - FactionReport.Height * .5f, -.1f);
    // Rows get the answer's deltas when live, otherwise the saved changes; Create turns a null
    // array into zero changes.
    _table.Create(passionFaction, isLive && answer.HasValue ? answer.Value.Reputation : changes, isLive);

    base.Load();
    AnimateIn(callBack);

    Gameplay.Instance.RootControl = this;
    GameSession.Current.State = GameSession.States.Report;

    SoundManager.Instance.PlaySfx("Audio/SFX/ui_stats_window_appear", false);

    if (answer.HasValue)
    {
      for (var i = 0; i < GameSession.Current.Factions.Length; i++)
      {
        var f = GameSession.Current.Factions[i];
        if (answer.Value.Reputation[i] > 0)
        {
          //CONSUL BONUS
          if (f.Reputation + answer.Value.Reputation[i] > 10)
          {
            //REMOVE OVERFLOW
            int overflow = answer.Value.Reputation[i];
            // Overflow is the part of a positive change above 10, paid out as that faction's gold.
            // Reputation 8 with +4 gives 4 - (10 - 8) = 2; reputation 11 with +2 gives the whole
            // 2.
            if (f.Reputation < 10)
              overflow -= 10 - f.Reputation;

            Alpha.Player.Instance.SetGoldCount(f,Alpha.Player.Instance.GetGoldCount(f) + overflow);
          }
        }

        //ACHIEVMENT
        if (f.Reputation > 3)
        {
          // Counts a warning only when the faction crosses from above 3 to 3 or below, for example
          // 5 with -2.
          if (f.Reputation + answer.Value.Reputation[i] <= 3)
          {
            f.Warnings++;
            AchievementProgress.IncreaseBy("XXX", 1);
          }
        }
        
        // Changed before the fee loop below, which reads the new value.
        f.Reputation += answer.Value.Reputation[i];
      }

      GameplayHelper.SaveMark(answer.Value.Mark);
    }

    if (!manualUpdate)
    {
      // The first report shows a tutorial step and animates the changes only when that step
      // closes.
      if (Alpha.Player.Instance.ReportTutorial)
      {
        Alpha.Player.Instance.ReportTutorial = false;
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Report"),
          LangLibrary.GetTutorial("dictator_tutorial_08"), () => UpdatePanel(answer));
      }
      else UpdatePanel(answer);
    }
    
    _plagueRep = _plagueRep ?? new int[6];

    if (calculateFee)
    {
      //PLAGUE
      if (GameSession.Current.Disasters.Cataclysm.IsActive 
          && GameSession.Current.Disasters.Cataclysm.SubType == Disaster.SubTypes.Plague 
          && GameSession.Current.Disasters.Cataclysm.TurnsLeft < 5)
      {
        // Three random hits; the same faction can be picked more than once.
        for (var i = 0; i < 3; i++)
        {
          _plagueRep[Help.Random.Next(6)]--;
        }
      }

      //WAR
      if (GameSession.Current.Disasters.War.IsActive)
      {
        GameSession.Current.Fee += GameSession.Current.Disasters.War.Spendings;
      }

      // A faction above 10 after the plague deltas adds GOLD_CROSS_BONUS per point over 10, so 12
      // gives two bonuses. A faction that is not in gold but has jailed members costs
      // JAIL_SPENDINGS instead. UpdatePanelAsync shows the same amounts.
      for (var i = 0; i < GameSession.Current.Factions.Length; i++)
      {
        //CONSUL BONUS
        if (GameSession.Current.Factions[i].Reputation + _plagueRep[i] > 10)
        {
          GameSession.Current.Fee += GameConst.GOLD_CROSS_BONUS *
                                     (GameSession.Current.Factions[i].Reputation + 
                                       _plagueRep[i] - 10);
        }
        //GULAG
        else if (GameSession.Current.Factions[i].Jailed > 0)
        {
          GameSession.Current.Fee -= GameConst.JAIL_SPENDINGS;
        }
      }
    }

    Gameplay.Instance.ConsulButton.Hide();
  }

  private void UpdatePanel(Answer? a, bool fromPlague = false, Action callback = null)
  {
    IsLocked = true;
    
    if (a.HasValue)
      StartCoroutine(UpdatePanelAsync(a.Value, fromPlague, callback));
    else
      StartCoroutine(UpdateWarAsync());
  }

  private IEnumerator UpdatePanelAsync(Answer a, bool fromPlague = false, Action callback = null)
  {
    // Waits DELAY * (factions + 3), which is 0.9 s for six, so the rows have flipped in before
    // their values change.
    yield return new WaitForSeconds(DELAY * (GameSession.Current.Factions.Length + 3));

      Alpha.SceneController.Instance.TouchEnabled = true;

    var gold = false;
    var red = false;
    var maxRep = 0;
    var topFaction = 0;
    var goldFactions = 0;

    for (var i = 0; i < _table.Length; i++)
    {
      // Rows are in display order; Factions.ORDER maps row i to the faction index used by answer
      // arrays.
      var delta = a.Reputation[Factions.ORDER[i]];
      if (delta == 0)
        continue;

      var value = _table[i].UpdateValue(delta, true, fromPlague);
      // A value above 10 marks gold and 3 or less marks red; these drive the tutorials and the
      // rate dialog. topFaction is a row index.
      var isGold = value > 10;
      if (isGold)
        goldFactions++;
      gold |= isGold;
      red |= value <= 3;

      if (value > maxRep)
      {
        maxRep = value;
        topFaction = i;
      }

      yield return new WaitForSeconds(.3f);
    }

    // A plague-driven update enters this block only when TurnsLeft is 5. The nested call below
    // passes fromPlague with TurnsLeft under 5, so that call only animates the plague deltas.
    if (!fromPlague || GameSession.Current.Disasters.Cataclysm.TurnsLeft == 5)
    {
//      PLAGUE
      if (GameSession.Current.Disasters.Cataclysm.IsActive 
          && GameSession.Current.Disasters.Cataclysm.SubType == Disaster.SubTypes.Plague 
          && GameSession.Current.Disasters.Cataclysm.TurnsLeft < 5)
      {
        // Caches each row's reputation, applies _plagueRep to the factions, then waits for the
        // nested coroutine to animate it.
        var b = new Answer { Reputation = _plagueRep };
        for (var i = 0; i < 6; i++)
        {
            _table[i].CacheRep();
        }
        GameplayHelper.ApplyReputation(_plagueRep);
        yield return UpdatePanelAsync(b, true);
      }

      CheckFreeRepBonus();

      // During a war the military row shows war spendings; other rows show the gold bonus or the
      // jail cost, matching the fee loop in Load. Rows with none of these are skipped without a
      // pause.
      for (var i = 0; i < _table.Length; i++)
      {
        //WAR
        if (GameSession.Current.Disasters.War.IsActive &&
            GameSession.Current.Factions.Ordered(i) == GameSession.Current.Factions.Military)
        {
          _header.Value += GameSession.Current.Disasters.War.Spendings;
          GameplayHelper.ShowMoneyBonus(GameSession.Current.Disasters.War.Spendings, _table[i].transform, _table[i].Icon.transform.position + BONUS_OFFSET, TextLabel.VerticalAlignment.Top, TextLabel.HorizontalAlignment.Left);
        }
        //CONSUL BONUS
        else if (GameSession.Current.Factions.Ordered(i).Reputation > 10)
        {
          var bonus = GameConst.GOLD_CROSS_BONUS * (GameSession.Current.Factions.Ordered(i).Reputation - 10);
          _header.Value += bonus;
          GameplayHelper.ShowMoneyBonus(bonus, _table[i].transform, _table[i].Icon.transform.position + BONUS_OFFSET, TextLabel.VerticalAlignment.Top, TextLabel.HorizontalAlignment.Left);
        }
        //JAIL
        else if (GameSession.Current.Factions.Ordered(i).Jailed > 0)
        {
          var bonus = -GameConst.JAIL_SPENDINGS;
          _header.Value += bonus;
          GameplayHelper.ShowMoneyBonus(bonus, _table[i].transform, _table[i].Icon.transform.position + BONUS_OFFSET, TextLabel.VerticalAlignment.Top, TextLabel.HorizontalAlignment.Left);
        }
        else
          continue;
        yield return new WaitForSeconds(.3f);
      }

      _continueButton.State = KButton.States.Normal;
      
      if (Alpha.Player.Instance.GoldCrossTutorial && gold)
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.GoldCross"),
          LangLibrary.GetTutorial("dictator_tutorial_12"),
          () => Alpha.Player.Instance.GoldCrossTutorial = false);

      if (Alpha.Player.Instance.WarningTutorial && red)
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Warning"),
          LangLibrary.GetTutorial("dictator_tutorial_13"),
          () => Alpha.Player.Instance.WarningTutorial = false);

      // When the overflow tutorial is due, the overflow check waits until that step is dismissed.
      if (Alpha.Player.Instance.OverflowTutorial && maxRep > GameConst.OVERFLOW_WARNING_ZONE)
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Overflow"),
          LangLibrary.GetTutorial("dictator_tutorial_18"),
          () =>
          {
            Alpha.Player.Instance.OverflowTutorial = false;
            CheckOverflow(maxRep, topFaction);
          });
      else
        CheckOverflow(maxRep, topFaction);

      if (callback != null)
        callback();

      IsLocked = false;
    }

    // Counted down on every call, the nested plague call included. The dialog needs at least two
    // gold rows and an unrated app, and it restarts the countdown.
    if (--GameSession.Current.RateItDelay <= 0 && goldFactions >= 2 && !Alpha.Player.Instance.IsApplicationRated)
    {
      GameSession.Current.RateItDelay = GameConst.RATE_IT_DELAY;
      SceneController.Instance.DialogsPool.ShowDialog(RateItDialog.Show());
    }
  }

  /// <summary>
  /// Offers free reputation on one row whose faction is exactly at 3, picked at random if several
  /// are. It is skipped for ad-free players or when no interstitial is available.
  /// </summary>
  private void CheckFreeRepBonus()
  {
    if (Alpha.Player.Instance.NoAds || !AdHelper.HasInterstitial)
      return;
    
    var valid = new List<int>(6);
    for (var i = 0; i < GameSession.Current.Factions.Length; i++)
    {
      if (GameSession.Current.Factions.Ordered(i).Reputation == 3)
        valid.Add(i);
    }

    if (valid.Count == 0)
      return;
    if (valid.Count == 1)
      _table[valid[0]].CreateFreeRep();
    else
      _table[valid[Help.Random.Next(valid.Count)]].CreateFreeRep();
  }

  /// <summary>
  /// Swaps row 3 for a WarReport of the military faction, dropping its crosses in one by one. The
  /// screen unlocks and the continue button is enabled only after a 1.5 s pause and the scale-back.
  /// </summary>
  private IEnumerator UpdateWarAsync()
  {
    GameSession.Current.Disasters.War.IsActive = true;
    yield return new WaitForSeconds(DELAY * (GameSession.Current.Factions.Length + 3));
    
    var military = _table[3];
    military.SetInput(false);
    var position = military.transform.localPosition;
    military.RunAction(new ActionEaseBackOut(new ActionScaleTo(1.2f, .5f, Axes.All), 1.70158f));
    Animations.HorizontalFlipOut(military, .5f, () =>
    {
      Destroy(military.gameObject);
      var isChanged = false;
      if (GameSession.Current.Factions.Military.Jailed > 0)
      {
        GameSession.Current.Factions.Military.Jailed = 0;
        isChanged = true;
      }
      if (GameSession.Current.Factions.Military.ActiveDisorder != null)
      {
        GameSession.Current.Factions.Military.ActiveDisorder = null;
        isChanged = true;
      }
      // Clearing jail or a disorder gives WAR_BAD_REPUTATION, otherwise WAR_NORMAL_REPUTATION.
      GameSession.Current.Factions.Military.Reputation = isChanged ? GameConst.WAR_BAD_REPUTATION : GameConst.WAR_NORMAL_REPUTATION;
      military = new GameObject("WarMilitary").AddComponent<WarReport>();
      military.transform.parent = _table.transform;
      military.transform.localPosition = position;
      military.transform.Translate(0, 0, -.1f);
      military.Load(GameSession.Current.Factions.Military, Palette.WhiteTransparent, 0, true, false);
      _table[3] = military;
      var delay = .5f;
      foreach (var item in military.Items)
      {
        // Each cross starts DELAY after the previous one, the first at 0.6 s.
        Animations.DropDown(item, delay += DELAY, () =>
        {
          SoundManager.Instance.PlaySfx("Audio/SFX/ui_x_appear", false);
          HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
        });
      }
      Animations.HorizontalFlipIn(military, 0, () =>
      {
        military.RunAction(
          new ActionSequence(
            new ActionDelay(1.5f),
            new ActionEaseBounceOut(new ActionScaleTo(1, .5f, Axes.All)),
            new ActionCallFunc(delegate (IActionTarget a)
            {
              IsLocked = false;
              _continueButton.State = KButton.States.Normal;
            })
            ));
      }, 1.2f);
    });
  }

  /// <summary>
  /// Fires when the top reputation reaches REPUTATION_MAX_TWICE: the row at index faction, a table
  /// row, explodes and the revolution dialog then opens.
  /// </summary>
  private void CheckOverflow(int maxRep, int faction)
  {
    if (maxRep < GameConst.REPUTATION_MAX_TWICE)
      return;
    _continueButton.State = KButton.States.Disabled;
    _table[faction].SetInput(false);
    _table[faction].BlowItUp(() =>
    {
        Alpha.SceneController.Instance.DialogsPool.ShowDialog(Dialogs.RevolutionDialog(true, RevolutionReason.TooPowerfullFaction));
    });
  }

  /// <summary>
  /// Button and touch are disabled so the exit cannot be triggered twice.
  /// </summary>
  private void OnContinueButtonPressed(object sender, EventArgs e)
  {
    _continueButton.State = KButton.States.Disabled;
      Alpha.SceneController.Instance.TouchEnabled = false;
    AnimateOut(() => StartCoroutine(CloseAsync()));
  }

  private IEnumerator CloseAsync()
  {
    // Waits one frame after the exit animation before starting the next turn.
    yield return null;

    Gameplay.Instance.StartNextTurn(false);
    QuestManager.Instance.CheckQuests();

    // Cleared only if it still points to this screen.
    if (ReferenceEquals(Gameplay.Instance.RootControl, this))
      Gameplay.Instance.RootControl = null;

    Destroy(gameObject);
  }

  private void AnimateIn(Action callBack)
  {
    _header.AnimateIn(DELAY);
    _table.AnimateIn(DELAY);
    Animations.HorizontalFlipIn(_continueButton, DELAY * (_table.Count + 2), callBack, 1f);
  }

  private void AnimateOut(Action callback)
  {
    Animations.HorizontalFlipOut(_continueButton, 0f);
    _table.AnimateOut(DELAY);
    // Rows leave bottom-up and the header last, so the callback waits for the whole screen.
    _header.AnimateOut(DELAY * _table.Count, callback);
  }

  public override void Close(Action callBack)
  {
    AnimateOut(callBack);
  }

  /// <summary>
  /// Saved in display order; LoadChanges maps the values back to faction order.
  /// </summary>
  public void SaveState(GameSession session)
  {
    for (var i = 0; i < 6; i++)
      session.AddValue("ReputationChanges" + i, _table[i].Changes);
  }

  public void LoadState(GameSession session)
  {
    // No fee calculation and no live update, so nothing is applied twice; the button is enabled at
    // once.
    Load(null, false, null, true, LoadChanges(session), false);
    CheckFreeRepBonus();
    _continueButton.State = KButton.States.Normal;
  }

  public void LoadOverflow(int faction, GameSession session)
  {
    Load(null, false, null, true, LoadChanges(session), false, () => CheckOverflow(GameConst.REPUTATION_MAX_TWICE, faction));
  }

  private int[] LoadChanges(GameSession session)
  {
    // Without saved keys it returns null, and every row shows zero change.
    if (!session.StateValues.ContainsKey("ReputationChanges0"))
      return null;
    var changes = new int[6];
    for (var i = 0; i < 6; i++)
      changes[Factions.ORDER[i]] = (int)session.StateValues["ReputationChanges" + i].Value;
    return changes;
  }

  public enum Type : byte
  {
    Audience,
    Passion,
    Cataclysm,
    War
  }

  private static readonly Vector3 BONUS_OFFSET = new Vector3(70, 14, -4);
}
