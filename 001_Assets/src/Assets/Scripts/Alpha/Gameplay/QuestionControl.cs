using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alpha;
using Hive.GameCenter;
using TouchScript.Gestures;
using UnityEngine;
using Action = System.Action;

/// <summary>
/// Control that shows 2 button with a question above them.
/// </summary>
public class QuestionControl : KText, IGameState
{
	/// <summary>
	/// Position of the icon above the buttons.
	/// </summary>
	public static readonly Vector3 ICON_POSITION = new Vector3(0f, 167f, -5f);
    
    /// <summary>
    /// Height of the buttons with the answers.
    /// </summary>
    private const int BUTTONS_HEIGHT = 190;

	/// <summary>
	/// Y position.
	/// </summary>
	public const float Y = 0.67f;

	/// <summary>
	/// Scale of the icon above the buttons.
	/// </summary>
	public const float ICON_SCALE = 0.6f;

    #region Internal
    
    /// <summary>
	/// Icon above the buttons.
	/// </summary>
    private KSprite _icon;

	/// <summary>
	/// Title (faction name) above the icon.
	/// </summary>
	private KText _title;
    
    /// <summary>
    /// Button with the positive answer.
    /// </summary>
    private KFullwidthButton _yesButton;
    
    /// <summary>
    /// Button with the negative answer.
    /// </summary>
    private KFullwidthButton _noButton;

	/// <summary>
	/// Star that can be collected by choosing the correct answer.
	/// </summary>
	private KSprite _star;

	/// <summary>
	/// Position of the star at the beginning of the answer.
	/// </summary>
	private byte _starPosition = byte.MaxValue;

	/// <summary>
	/// Reputation hint (consul helps with choosing the correct answer).
	/// </summary>
	private ReputationHint _yesHint;

	/// <summary>
	/// Reputation hint (consul helps with choosing the correct answer).
	/// </summary>
	private ReputationHint _noHint;

	/// <summary>
	/// Faction or cartel that will vote.
	/// </summary>
	private Target _target;

	/// <summary>
	/// Question instance.
	/// </summary>
	private Question _question;

	/// <summary>
	/// Is consul was called at the beginning of the answer?
	/// </summary>
	private bool _isActiveConsul;

	/// <summary>
	/// Do no show reactions, report about the answer?
	/// </summary>
	private bool _withoutReputation;

	/// <summary>
	/// Is the question a plot?
	/// </summary>
	private bool _isPlot;
    
    /// <summary>
    /// Flag that indicates whether the icon of the faction was passed by user or created automatically.
    /// </summary>
    private bool _preloadedIcon;

	/// <summary>
	/// Delegate for positive buttons.
	/// </summary>
	public Action YesAction;

	/// <summary>
	/// Delegate for negative buttons.
	/// </summary>
	public Action NoAction;

	#endregion

	/// <summary>
	/// Do not call this method!
	/// </summary>
	public override void Load()
	{
		// Needs a question and a target; use the parameterized Load overloads instead.
		throw new NotSupportedException("Loading QuestionControl without parameters doesn't supported!");
	}

    /// <summary>
    /// Load the control.
    /// </summary>
    /// <param name="question">Question.</param>
    /// <param name="target">Faction or cartel that will vote.</param>
    /// <param name="icon">Icon of the faction.</param>
    /// <param name="withoutReputation">Do no show reactions, report about the answer?</param>
	/// <param name="withActiveConsul">Is consul was called at the beginning of the answer?</param>
    public void Load(Question question, Target target, KSprite icon, bool withoutReputation = false, bool withActiveConsul = false)
	{
		_question = question;
		_withoutReputation = withoutReputation;
		_isActiveConsul = withActiveConsul;

		NativePosition(0.5f, Y, -2.5f);
		HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
		VerticalAlignment = TextLabel.VerticalAlignment.Center;
		FontSize = 30;
		FontPath = "Fonts/PT_Sans-Regular";
		MaxWidth = DScreen.RefSize.x * 0.95f;
		// The question text starts transparent and fades in through the opacity action in
		// AnimateIn.
		Color = Palette.WhiteTransparent;

		var faction = target as Faction;
		if (faction != null)
		{
			// A preloaded icon keeps its own scale and position and is only reparented. An icon
			// created here gets the default layout and fades in with AnimateIn.
			_preloadedIcon = icon != null;
			if (!_preloadedIcon)
			{
				_icon = new GameObject("Icon").AddComponent<KSprite>();
                _icon.Load("Atlases/Gameplay/Gameplay", faction.KeyName);
			}
			else
				_icon = icon;

            _icon.transform.parent = transform;
			if (!_preloadedIcon)
			{
				_icon.transform.localScale = new Vector3(ICON_SCALE, ICON_SCALE, ICON_SCALE);
				_icon.transform.localPosition = ICON_POSITION;
			}

            if (AppProfile.Instance.CheatMode)
                _icon.gameObject.AddComponent<BoxCollider2D>().gameObject.AddComponent<TapGesture>().Tapped +=
                    (sender, args) => { GameplayHelper.ExplodeConfetti(0f); };

			_title = new GameObject("Title").AddComponent<KText>();
			_title.transform.parent = transform;
			_title.FontPath = "Fonts/PT_Sans-Regular";
			_title.FontSize = 28;
			_title.Text = faction.Name;
			// The title starts fully transparent; AnimateIn fades it to GrayLight.
			_title.Color = Help.SetOpacity(Palette.GrayLight, 0f);
			_title.Load();

			_title.transform.localPosition = new Vector3(0f, 115f, 0f);

			GameSession.Current.LastAudienceFaction = faction;
		}

		_yesButton = new GameObject("YesButton").AddComponent<KFullwidthButton>();
		_yesButton.transform.parent = transform;
		// Yes sits at y = -(190 + 30) = -220. The No button below is moved down by one button
		// height to y = -410, and slightly forward in z.
		_yesButton.transform.localPosition = new Vector3(0f, -BUTTONS_HEIGHT - 30f, 2f);
		_yesButton.Size = new Vector3(DScreen.Size.x, BUTTONS_HEIGHT, 0f);
		_yesButton.FontPath = "Fonts/PT_Sans-Regular";
		_yesButton.FontSize = 40;
		_yesButton.ScaleFactor = 0.97f;
		_yesButton.NormalColor = Palette.HighlightRed;
		_yesButton.OnPressed += YesButtonPressed;
		_yesButton.ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_decision_accept");
		_yesButton.Load();
		_yesButton.IsManualFlip = true;

		_noButton = new GameObject("NoButton").AddComponent<KFullwidthButton>();
		_noButton.transform.parent = transform;
		_noButton.transform.localPosition = _yesButton.transform.localPosition;
		_noButton.transform.Translate(0f, -_yesButton.Size.y, -0.1f);
		_noButton.Size = new Vector3(DScreen.Size.x, BUTTONS_HEIGHT, 0f);
		_noButton.FontPath = "Fonts/PT_Sans-Regular";
		_noButton.FontSize = 40;
		_noButton.ScaleFactor = 0.97f;
		_noButton.NormalColor = Palette.DarkRed;
		_noButton.OnPressed += NoButtonPressed;
		_noButton.ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_decision_deny");
		_noButton.Load();
		_noButton.IsManualFlip = true;

        // The star is placed only for non-plot questions and only when no position was set yet;
        // LoadState assigns _starPosition before calling Load, so a restored value (including 0)
        // is kept.
        if (_question.Type != Question.Types.Plot && _starPosition == byte.MaxValue)
        {
            // Picks 1 (star on the Yes button) or 2 (star on the No button) with roughly even
            // odds; byte.MaxValue means "not decided yet" and 0 means "no star".
            _starPosition = Help.Random.NextDouble() > 0.5 ? (byte)1 : (byte)2;
        }

		Text = LangLibrary.GetText(_question.Text);
		// A positive cost is labelled "Game.Cost" and a negative one "Game.Profit", and both show
		// the absolute amount. Cost -500 gives a second line "Profit: 500" (formatted). Cost 0
		// adds no line.
		_yesButton.Text = LangLibrary.GetText(_question.Positive.Text) + 
				(_question.Positive.Cost != 0 ? 
				string.Format("\n{0}: {1}", (_question.Positive.Cost > 0 ? 
				LangLibrary.GetText("Game.Cost") : LangLibrary.GetText("Game.Profit")), Help.FormatMoney(Math.Abs(_question.Positive.Cost))) : string.Empty);
		_noButton.Text = LangLibrary.GetText(_question.Negative.Text) + 
				(_question.Negative.Cost != 0 ? 
				string.Format("\n{0}: {1}", (_question.Negative.Cost > 0 ? 
				LangLibrary.GetText("Game.Cost") : LangLibrary.GetText("Game.Profit")), Help.FormatMoney(Math.Abs(_question.Negative.Cost))) : string.Empty);
		// Runs after Text is set, so the label is built with the question text.
		base.Load();

		// This listener is removed again in OnDestroy.
		Events.Instance.AddListener<ConsulChangedEvent>(OnConsulCalled);

		AnimateIn();

		Gameplay.Instance.RootControl = this;
		GameSession.Current.State = GameSession.States.Question;

		SoundManager.Instance.PlaySfx("Audio/SFX/ui_decision_window_appear");

		if (!Player.Instance.QuestionTutorial)
			Gameplay.Instance.ShowConsulButton();

        if (Player.Instance.QuestionTutorial)
        {
			TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Question"), 
			                                 LangLibrary.GetTutorial("dictator_tutorial_07"));
        }
		else if (!Player.Instance.ReportTutorial && Player.Instance.ConsulTutorial)
        {
            Gameplay.Instance.ConsulButton.Show(() =>
            {
                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Consul"), 
				                                 LangLibrary.GetTutorial("dictator_tutorial_10"), 
				                                 () => TutorialControl.Instance.CreateHand(Gameplay.Instance.ConsulButton.transform.position + new Vector3(0f, 20f, 0f), true));
            });
            // During the consul tutorial both answers stay locked until UnlockButtons is called.
            _yesButton.State = KButton.States.Disabled;
            _noButton.State = KButton.States.Disabled;
        }

        if (_isPlot && Player.Instance.PlotTutorial)
        {
            // The flag is cleared here, so the plot tutorial step is shown only once.
            Player.Instance.PlotTutorial = false;
			TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Plot"), LangLibrary.GetTutorial("dictator_tutorial_14"));
        }

		AdHelper.ShowStagedInterstitial(1f);
	}


    public void UnlockButtons()
    {
        _yesButton.State = KButton.States.Normal;
        _noButton.State = KButton.States.Normal;
    }

	/// <summary>
	/// Load the sprite of the Star.
	/// </summary>
	private void LoadStar()
	{
		// No star when one already exists, when no position is set, when it was already paid out
		// (0), or during the consul tutorial.
		if (_star != null || _starPosition == byte.MaxValue || _starPosition == 0 || Player.Instance.ConsulTutorial)
			return;

		_star = new GameObject("Star").AddComponent<KSprite>();
		_star.transform.parent = _starPosition == 1 ? _yesButton.transform : _noButton.transform;
		_star.transform.localScale = new Vector3(1f, 1f, 1f);
		_star.Load("Atlases/Gameplay/Gameplay", "CoinsIcon");

		_star.transform.localPosition = new Vector3(-DScreen.Center.x + 155f, 0f, -0.01f);
		
		var star_counter = new GameObject("StarCounter").AddComponent<KText>();
		star_counter.transform.parent = _star.transform.parent;
		star_counter.FontPath = "Fonts/PT_Sans-Regular";
		star_counter.FontSize = 40;
		star_counter.Text = "+1";
		star_counter.Color = Color.white;
		star_counter.Load();
		star_counter.transform.localPosition = Help.Translate(_star.transform.localPosition, -55f, 6.4f, -1f);

		Animations.FadeIn(_star, 0f, 2f);
		Animations.FadeIn(star_counter, 0f, 2f);
	}

	/// <summary>
	/// Animate star into the coins bar.
	/// </summary>
	/// <param name="callback">Callback.</param>
	private void AnimateStar(Action callback)
	{
		LoadStar();
		// With no star to collect, the callback runs right away so the answer still animates out
		// and ends.
		if (_star == null)
		{
			if (callback != null)
				callback();
			return;
		}

		_star.SortingOrder = 1;
		CollectStar(callback);
	}

	/// <summary>
	/// Animate star into the coins bar.
	/// </summary>
	private void CollectStar(Action callback)
	{
		if (_star == null)
			return;

		Animations.FlyToBar(_star, Gameplay.Instance.CoinsPosition, ICON_SCALE, () =>
		{
			// Takes the star off the button so it no longer follows the button's flip-out.
			_star.transform.parent = null;
		}, () =>
		{
			// The coin is credited only when the fly-to-bar animation finishes. _star is cleared
			// afterwards, so SaveState won't credit it a second time.
			Player.Instance.StarCoins++;
			GameSession.Current.GemsCollected++;
			SoundManager.Instance.PlaySfx("Audio/SFX/ui_digit_bonus");
            HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
			if (callback != null)
				callback();
			Destroy(_star.gameObject);
			_star = null;
		});
	}

	/// <summary>
	/// Load question with specified target.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="icon">Icon.</param>
	/// <param name="withActiveConsul">Does consul called?</param>
	public void Load(Target target, KSprite icon, bool withActiveConsul = false, int questionId = -1)
	{
		LoadQuestion(target, questionId);
		Load(_question, target, icon, false, withActiveConsul);
	}

	/// <summary>
	/// Get question for the specified target.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="questionId">Question id.</param>
	private void LoadQuestion(Target target, int questionId = -1)
	{
		_target = target;

		// This is an exact type comparison, so only targets whose runtime type is Faction get a
		// question here.
		if (target.GetType() == typeof(Faction))
		{
			var faction = target as Faction;
			// A plot question comes up only when the faction's active disorder is a Plot whose
			// turns have run out.
			if (faction.ActiveDisorder != null && faction.ActiveDisorder.Type == Disorder.Types.Plot && faction.ActiveDisorder.TurnsLeft <= 0)
			{
				_isPlot = true;
				_question = questionId < 0 ? GetFactionPlotQuestion(faction) : GetQuestionById(questionId);
				// The handlers are added with +=, so they combine with any YesAction or NoAction
				// set by the caller.
				YesAction += () =>
				{
					faction.ActiveDisorder.DisorderHappend = true;
					faction.SetJailed();
				};
				NoAction += () =>
				{
					faction.ActiveDisorder.DisorderHappend = true;
					Player.Instance.TotalBribes++;
				};
			}
			else
				_question = questionId < 0 ? GetFactionQuestion(faction) : GetQuestionById(questionId);
		}
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	protected override void OnDestroy()
	{
		Events.Instance.RemoveListener<ConsulChangedEvent>(OnConsulCalled);
		base.OnDestroy();
	}

	/// <summary>
	/// The consul called.
	/// </summary>
	/// <param name="e">Event arguments</param>
	private void OnConsulCalled(ConsulChangedEvent e)
	{
		// The event is ignored unless e.Left is below the player's current consul count.
		if (e.Left >= Player.Instance.Consul)
			return;

		_isActiveConsul = true;
		ShowHints();
		Gameplay.Instance.ConsulButton.Hide();
	}

	/// <summary>
	/// Shows the reputation hints for buttons
	/// </summary>
	private void ShowHints()
	{
		_yesHint = new GameObject("ConsulHint").AddComponent<ReputationHint>();
		_yesHint.transform.parent = _yesButton.transform;
		// BUTTONS_HEIGHT / 2 is integer division: 95 + 5 = 100, which puts the hint just above the
		// top edge of a 190-high button.
		_yesHint.transform.localPosition = new Vector3(0f, BUTTONS_HEIGHT / 2 + 5f, -1f);
		_yesHint.Create(_question.Positive.Reputation, true);

		_noHint = new GameObject("ConsulHint").AddComponent<ReputationHint>();
		_noHint.transform.parent = _noButton.transform;
		_noHint.transform.localPosition = new Vector3(0f, BUTTONS_HEIGHT / 2 + 5f, -1f);
		_noHint.Create(_question.Negative.Reputation, false);

		LoadStar();
		if (_star != null)
		{
			_star.Color = Palette.WhiteTransparent;
			_star.RunAction(new ActionColorTo(Color.white, 0.5f));
		}
	}

	/// <summary>
	/// The positive button was pressed
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event arguments</param>
	private void YesButtonPressed(object sender, EventArgs e)
	{
		// Both buttons and all touch input are turned off before the animations start, so a second
		// tap can't answer the question twice. AnimateIn turns touch back on.
		_yesButton.State = KButton.States.Disabled;
		_noButton.State = KButton.States.Disabled;
		SceneController.Instance.TouchEnabled = false;

		UpdateAchievementsByAnswer(_question.Id);

        if (_target != null)
        {
            if (_target.Id == 2)
            {
                AchievementProgress.IncreaseBy("ForThePeople", 1);
            }
            else if (_target.Id == 4)
            {
                AchievementProgress.IncreaseBy("ForTheFreedom", 1);
            }
        }

		// The answer actions (plot jailing or bribe) run before the star and fade-out animations,
		// not after them.
		if (YesAction != null)
			YesAction();

		if (_starPosition == 1)
		{
			AnimateStar(() =>
			{
				AnimateOut(() =>
				{
					EndQuestion(_question.Positive, true);
				});
			});
		}
		else
		{
			AnimateOut(() =>
			{
				EndQuestion(_question.Positive, true);
			});
		}
	}

	/// <summary>
	/// The negative button was pressed
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event arguments</param>
	private void NoButtonPressed(object sender, EventArgs e)
	{
		_yesButton.State = KButton.States.Disabled;
		_noButton.State = KButton.States.Disabled;
		SceneController.Instance.TouchEnabled = false;

		// A No answer is reported as the negated question id, so Achievement.AnswerIds can tell
		// the answers apart: question 12 gives 12 for Yes and -12 for No.
		UpdateAchievementsByAnswer(-_question.Id);

		if (NoAction != null)
			NoAction();

		if (_starPosition == 2)
		{
			AnimateStar(() =>
			{
				AnimateOut(() =>
				{
					EndQuestion(_question.Negative, false);
				});
			});
		}
		else
		{
			AnimateOut(() =>
			{
				EndQuestion(_question.Negative, false);
			});
		}
	}

	private static void UpdateAchievementsByAnswer(int answerId)
	{
		AchievementsCollection gc = GameCenter.Achievements;
		for(int i = 0; i < gc.Count; i++)
		{
			var achievement = gc[i] as Achievement;

			if (achievement == null || achievement.AnswerIds == null)
				continue;

			for(int j = 0; j < achievement.AnswerIds.Length; j++)
			{
				if (achievement.AnswerIds[j] == answerId)
				{
					if (achievement.OneSession)
						achievement.SessionValue++;
					else
						achievement.Value++;
					// Each achievement counts at most one step per answer, even if its AnswerIds
					// contain the same id twice.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Gets the faction question.
	/// </summary>
	/// <returns>The faction question.</returns>
	/// <param name="faction">Faction.</param>
	private static Question GetFactionQuestion(Faction faction)
	{
		Question q;
		// Random.Next excludes its upper bound, so every index in the list can be chosen. The list
		// must not be empty.
		if (faction.Questions.Count == 1)
			q = faction.Questions[0];
		else
			q = faction.Questions[Help.Random.Next(0, faction.Questions.Count)];
		// The chosen question is taken out of the pool and its id is recorded in RemovedQuestions,
		// so it isn't asked again in this session.
		faction.Questions.Remove(q);
		GameSession.Current.RemovedQuestions.Add(q.Id);
		return q;
	}

	/// <summary>
	/// Gets the question by ID.
	/// </summary>
	/// <returns>The question.</returns>
	/// <param name="id">Question id.</param>
	private static Question GetQuestionById(int id)
	{
		// First throws InvalidOperationException when no question has this id.
		return DataBase.Instance.Questions.Where(q => q.Id == id).First();
	}

	/// <summary>
	/// Gets the faction plot question.
	/// </summary>
	/// <returns>The faction question.</returns>
	/// <param name="faction">Faction.</param>
	public static Question GetFactionPlotQuestion(Faction faction)
	{
		Question q;
		if (faction.PlotQuestions.Count == 1)
			q = faction.PlotQuestions[0];
		else
			q = faction.PlotQuestions[Help.Random.Next(0, faction.PlotQuestions.Count)];
		faction.PlotQuestions.Remove(q);
		return q;
	}

	#region Animations

	/// <summary>
	/// Animates the control in the center of the screen.
	/// </summary>
	private void AnimateIn()
	{
        if (_icon != null && !_preloadedIcon)
        {
            _icon.Color = Palette.WhiteTransparent;
            _icon.RunAction(new ActionOpacityTo(1f, 0.5f));
        }

        _title.RunAction(new ActionColorTo(Palette.GrayLight, 0.5f));

		Animations.HorizontalFlipIn(_yesButton, 0.2f);
		Animations.HorizontalFlipIn(_noButton, 0.3f);

		RunAction(new ActionSequence(
			new ActionDelay(0.4f),
			new ActionOpacityTo(1f, 0.5f),
			new ActionCallFunc(arg =>
		{
			SceneController.Instance.TouchEnabled = true;
			// Hints for a consul already active at load (for example, after a restore) appear only
			// once the fade-in is done.
			if (_isActiveConsul)
				ShowHints();
		})));
	}

	/// <summary>
	/// Animates the control from the center of the screen.
	/// </summary>
	private void AnimateOut(Action callback = null)
	{
		if (_icon != null)
		{
			// GetComponentsInChildren also returns the icon's own KSprite, so the icon fades
			// together with its children.
			var children = _icon.GetComponentsInChildren<KSprite>();
			if (children != null && children.Length > 0)
			{
				for (var i = 0; i < children.Length; i++)
				{
					children[i].RunAction(new ActionOpacityTo(0f, 0.5f));
				}
			}
		}

		_title.RunAction(new ActionOpacityTo(0f, 0.5f));

		Animations.HorizontalFlipOut(_yesButton, 0.2f);
		Animations.HorizontalFlipOut(_noButton, 0.3f);

		RunAction(new ActionSequence(
			new ActionDelay(0.4f),
			new ActionOpacityTo(0f, 0.5f),
			new ActionCallFunc(arg =>
		{
			if (callback != null)
				callback();
		})));
	}

	/// <summary>
	/// Ends the question.
	/// </summary>
	/// <param name="answer">Answer</param>
	/// <param name="positive">If positive answer is true else false</param>
	private void EndQuestion(Answer answer, bool positive)
	{
		// Cost is subtracted from the session fee, so a negative cost is income. Cost -300 raises
		// Fee by 300 and TotalMoneyIncome by 300.
		GameSession.Current.Fee -= answer.Cost;
        if (answer.Cost < 0)
            Player.Instance.TotalMoneyIncome -= answer.Cost;

        if (!_isPlot)
        {
			if (positive)
				Player.Instance.YesAnswers++;
			else
				Player.Instance.NoAnswers++;
		}

		if (!_withoutReputation)
		{
			var report = new GameObject("Report").AddComponent<ReportControl>();
			report.transform.parent = transform.parent;
			report.Load(answer, _isActiveConsul);

			StartCoroutine(CDestroy(1f));
		}
		else
			Gameplay.Instance.StartNextTurn(false);

		StartCoroutine(CDestroy(1f));

        Player.Instance.QuestionTutorial = false;
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	/// <param name="callBack">Callback when the control will be hidden.</param>
	private void Hide(Action callBack = null, bool destroy = false)
	{
		RunAction(new ActionOpacityTo(0f, 0.3f));
        if (_icon != null)
            _icon.RunAction(new ActionOpacityTo(0f, 0.3f));
		_title.RunAction(new ActionOpacityTo(0f, 0.3f));

		Animations.HorizontalFlipOut(_yesButton);

		Animations.HorizontalFlipOut(_noButton, 0f, () =>
		{
			if (callBack != null)
				callBack();

			if (destroy)
			{
				// RootControl is cleared only if it still points to this control, so a newer root
				// control set in the meantime is left alone.
				if (Gameplay.Instance.RootControl == this)
					Gameplay.Instance.RootControl = null;
				Destroy(gameObject);
			}
		});
	}

    /// <summary>
    /// Destroy the control without answering the question and fade it from the gameplay.
    /// </summary>
    /// <param name="delay">Delay.</param>
    public void Destroy(float delay, Action callBack = null)
    {
        StartCoroutine(CDestroy(delay, callBack));
    }

    /// <summary>
    /// Destroy the control without answering the question and fade it from the gameplay.
    /// </summary>
    /// <param name="delay">Delay.</param>
    private IEnumerator CDestroy(float delay = 0f, Action callBack = null)
    {
        _icon.RunAction(new ActionOpacityTo(0f, 0.4f));
        yield return new WaitForSeconds(delay);
        // With no delay, the control plays Hide and waits 1.5 s before it is destroyed. With a
        // delay, it is destroyed after the delay without Hide. The icon fade starts in both cases.
        if (delay == 0f)
        {
            Hide(callBack);
            yield return new WaitForSeconds(1.5f);
        }
        Destroy(gameObject);
    }

	/// <summary>
	/// Close the specified control with the callback.
	/// </summary>
	/// <param name="callBack">Callback when the control will be hided.</param>
	public override void Close(Action callBack)
	{
		Hide(callBack, true);
	}

	/// <summary>
	/// Saves the state of the current control for serialization.
	/// </summary>
	/// <param name="session">Session with the current game.</param>
	public void SaveState(GameSession session)
	{
		GameSession.Current.AddValue("Faction", (_target as Faction).Id);
		GameSession.Current.AddValue("Question", _question.Id);
		GameSession.Current.AddValue("Consul", _isActiveConsul);
		// A star still on screen is paid out now and the position is saved as 0, so the restored
		// question shows no second star for the same coin.
		if (_star != null)
		{
			Player.Instance.StarCoins++;
			Destroy(_star.gameObject);
			_star = null;
			_starPosition = 0;
		}
		GameSession.Current.AddValue("Coin", _starPosition);
	}

	/// <summary>
	/// Loads the state of the control.
	/// </summary>
	/// <param name="session">Session with saved state.</param>
	public void LoadState(GameSession session)
	{
		var id = (int)session.StateValues["Question"].Value;
		// The saved faction Id is used directly as the index into session.Factions.
		var faction = session.Factions[(int)session.StateValues["Faction"].Value];
		var consul = (bool)session.StateValues["Consul"].Value;
		_starPosition = (byte)session.StateValues["Coin"].Value;
		// Passing the saved question id makes LoadQuestion call GetQuestionById, so restoring
		// takes nothing from the faction's question pool.
		Load(faction, null, consul, id);
	}

	#endregion
}
