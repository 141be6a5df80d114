/*
 * Renders one row of the quest list: a background panel whose color and visible children depend on
 * the quest's state, a progress counter, the quest text, a coin reward badge and a "completed"
 * stamp. Load(size, index) builds every child and then calls SyncQuest. SyncQuest fetches the
 * quest at the stored index from QuestManager and runs UpdateView, which lays out the children,
 * shows or hides them and ends in UpdateValues to fill in the texts. Quests with a negative data
 * id are special: they show a picture instead of numbers and the panel becomes tappable. A tap
 * opens a URL, then a second later sets a player flag and rechecks quests. RunCompletedAnimation
 * stamps the row and credits the reward once its coin puff finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alpha;
using TouchScript.Gestures;
using UnityEngine;
using Analytics = UnityEngine.Analytics.Analytics;
using Object = UnityEngine.Object;

public class QuestControlItem : KGUI
{
	/// <summary>
	/// Inset from the panel edges, in the same local units as _size, used by both the text anchor
	/// and the counter anchor.
	/// </summary>
	private const float PADDING = 30;

	private const float X_ICON2 = 125 + 40;

	/// <summary>
	/// Position in QuestManager.Instance.Quests that this row mirrors; set once in Load and re-read
	/// by every SyncQuest.
	/// </summary>
	private int _questIndex;

	public bool QuestReplaced;

	public bool QuestCompleted;

	private KSlicedSprite _back;

	private KSprite _counterIcon;

	private KText _counterText;

	private KText _questText;

	private KSlicedSprite _rewardBack;

	private KSprite _rewardSprite;

	private KText _rewardText;

	private KSlicedSprite _completedStamp;

	private KText _completedText;

	private TapGesture _tap;

	/// <summary>
	/// True while the row is showing a negative-id quest; UpdateValues compares it with the current
	/// id so the icon and "GetIt" text are swapped only when the kind of quest changes.
	/// </summary>
	private bool _specialQuest;
    
    public Quest Quest
    {
        get;
        set;
    }

	public int QuestIndex
	{
		get { return _questIndex; }
	}

	/// <summary>
	/// Rows need a size and a quest index, so only Load(Vector2, int) can be used.
	/// </summary>
	public override void Load()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Size and index are stored before base.Load() runs, and every child exists before the final
	/// SyncQuest because UpdateView touches all of them; index must be valid for
	/// QuestManager.Instance.Quests.
	/// </summary>
	public void Load(Vector2 size, int index)
	{
		_size = size;
		_questIndex = index;
		base.Load();

		_back = new GameObject("Back").AddComponent<KSlicedSprite>();
		_back.transform.parent = transform;
		_back.transform.localPosition = Vector3.zero;
		_back.Load("Atlases/Gameplay/Gameplay", "Rect");
		_back.Size = _size;

		_counterIcon = new GameObject("counterIcon").AddComponent<KSprite>();
		_counterIcon.transform.parent = transform;
		_counterIcon.Load("Atlases/Gameplay/Gameplay", "QuestProgress");
        _counterIcon.Color = Palette.Gray;

		_counterText = new GameObject("counterText").AddComponent<KText>();
		_counterText.transform.parent = transform;
		_counterText.FontPath = "Fonts/PT_Sans-Regular";
		_counterText.FontSize = 26;
		_counterText.HorizontalAlignment = global::TextLabel.HorizontalAlignment.Left;
		_counterText.Color = Color.white;

		_questText = new GameObject("questText").AddComponent<KText>();
		_questText.transform.parent = transform;
		_questText.FontPath = "Fonts/PT_Sans-Regular";
		_questText.FontSize = 24;
		// Leaves 30 units on each side so wrapped quest text stays inside the panel.
		_questText.MaxWidth = _size.x - 60;
		_questText.HorizontalAlignment = global::TextLabel.HorizontalAlignment.Left;
		_questText.VerticalAlignment = global::TextLabel.VerticalAlignment.Bottom;

		// The size parameter is reused as the reward badge size; the panel size already lives in
		// _size.
		size = new Vector2(100, 60);
		_rewardBack = new GameObject("rewardBack").AddComponent<KSlicedSprite>();
		_rewardBack.transform.parent = transform;
		_rewardBack.Color = Palette.BuyPurple;
		_rewardBack.Load("Atlases/Gameplay/Gameplay", "Rect");
		_rewardBack.Size = size;

		_rewardSprite = new GameObject("rewardSprite").AddComponent<KSprite>();
		_rewardSprite.Load("Atlases/Gameplay/Gameplay", "CoinsIcon");
		_rewardSprite.Sprite.scale = new Vector3(0.8f, 0.8f, 0.8f);
		_rewardSprite.transform.parent = _rewardBack.transform;
		// The coin sits left of the badge center and the number sits right of it, as fractions of
		// the 100-wide badge (-17 and +23).
		_rewardSprite.transform.localPosition = new Vector3(-size.x * 0.17f, -1, -0.1f);

		_rewardText = new GameObject("rewardText").AddComponent<KText>();
		_rewardText.transform.parent = _rewardBack.transform;
		_rewardText.transform.localPosition = new Vector3(size.x * 0.23f, 3, -4);
		_rewardText.FontPath = "Fonts/PT_Sans-Regular";
		_rewardText.FontSize = 32;
		_rewardText.Color = Palette.VipYellow;

		// Stamp size and position are set later in UpdateValues, once the caption width is known.
		_completedStamp = new GameObject("CompletedBack").AddComponent<KSlicedSprite>();
		_completedStamp.Color = Palette.TextGold;
		_completedStamp.Load("Atlases/Gameplay/Gameplay", "Rect");
		_completedStamp.transform.parent = transform;
		_completedStamp.transform.localPosition = new Vector3(0f, 0, -0.1f);

		_completedText = new GameObject("CompletedText").AddComponent<KText>();
		_completedText.transform.parent = _completedStamp.transform;
		_completedText.transform.localPosition = new Vector3(0f, 2, -4);
		_completedText.transform.localRotation = new Quaternion();
		_completedText.FontPath = "Fonts/PT_Sans-Regular";
		_completedText.FontSize = 20;
		_completedText.Color = Color.black;
		_completedText.Load();
        
		SyncQuest();
	}

	/// <summary>
	/// Re-reads the entry at _questIndex on each call, so the row picks up a replaced quest; a null
	/// entry is shown in the dark red state.
	/// </summary>
	public void SyncQuest()
	{
		Quest = QuestManager.Instance.Quests[_questIndex];

		UpdateView();
	}

	public void UpdateView()
	{
		// Counter anchor near the bottom-left corner, text anchor near the top-left. Example with
		// a 600x160 panel: pointQuestData = (-260, -45) and pointText1 = (-275, 60).
		Vector3 pointQuestData = new Vector3(-_size.x * 0.5f + PADDING + 10, -_size.y * 0.5f + PADDING + 5, -0.1f);
		Vector3 pointText1 = new Vector3(-_size.x * 0.5f + PADDING - 5, _size.y * 0.5f - PADDING + 10, -2);

		// Null quest: only the text on a dark red panel, and UpdateValues then fills it with the
		// completed caption.
		if (Quest == null)
		{
			_back.Color = Palette.DarkRed;
			_questText.Color = Color.white;
			_counterIcon.gameObject.SetActive(false);
			_counterText.gameObject.SetActive(false);
			_rewardBack.gameObject.SetActive(false);
			_completedStamp.gameObject.SetActive(false);
			_questText.transform.localPosition = pointText1;
		}
		else if (Quest.Completed)
		{
			_back.Color = Palette.Yellow;
			_questText.Color = Color.black;
			_counterIcon.gameObject.SetActive(false);
			_counterText.gameObject.SetActive(false);
			_rewardBack.gameObject.SetActive(false);
			_completedStamp.gameObject.SetActive(true);
			_questText.transform.localPosition = pointText1;
		}
		else
		{
			_back.Color = Palette.DarkBack;
			_questText.Color = Color.white;

			_counterIcon.gameObject.SetActive(true);
			_counterText.gameObject.SetActive(true);
			_rewardBack.gameObject.SetActive(true);
			_completedStamp.gameObject.SetActive(false);

			_counterIcon.transform.localPosition = pointQuestData;
			pointQuestData.x += 20;
			// Counter text sits 20 units right of the icon plus a further (5, 3) offset, with z -4
			// so it draws in front.
			_counterText.transform.localPosition = Help.Translate(pointQuestData, 5, 3, -4);

			pointQuestData.x += X_ICON2;

			_questText.transform.localPosition = pointText1;

            // Starts from the bottom-right corner position for the badge. It then pulls the badge
            // inward by the vertical gap to the counter row, so it lines up with the counter and
            // keeps an equal inset on both sides. Example with a 600x160 panel and a 100x60 badge:
            // corner (250, -50), yMinus = -45 - (-50) = 5, final (245, -45).
            Vector3 pointReward = _rewardBack.Size;
			pointReward = new Vector3((_size.x - pointReward.x) * 0.5f, (-_size.y + pointReward.y) * 0.5f, -0.1f);
			
			float yMinus = pointQuestData.y - pointReward.y;
			pointReward.x -= yMinus;
			pointReward.y += yMinus;
			_rewardBack.transform.localPosition = pointReward;

			// Negative ids get a tap handler on the background. The collider and gesture are added
			// once and kept while the id stays negative. The gesture is unsubscribed and destroyed
			// when the row switches to an ordinary quest.
			if (Quest.Data.Id < 0)
			{
				if (!_tap)
				{
					_back.gameObject.AddComponent<BoxCollider2D>();
					_tap = _back.gameObject.AddComponent<TapGesture>();
					_tap.Tapped += OnTap;
				}

				// Extra shift for the special layout; localPosition was reset just above, so
				// repeated UpdateView calls do not accumulate it.
				_counterText.transform.Translate(5, 0, 0);
				UpdateProgressPicture();
			}
			else if (_tap)
			{
				_tap.Tapped -= OnTap;
				Destroy(_tap);
				_tap = null;
			}
		}

		// Texts are filled after layout; on the first pass for a special quest this also flips
		// _specialQuest and swaps the picture.
		UpdateValues();
	}

	/// <summary>
	/// Ignored once the quest is gone or completed, so a late tap on a finished row does nothing.
	/// </summary>
	private void OnTap(object sender, EventArgs args)
	{
		if (Quest == null || Quest.Completed)
		{
			return;
		}

        // Touch stays off until SpecialQuestCallback turns it back on a second later, which blocks
        // repeated taps while the URL opens.
        SceneController.Instance.TouchEnabled = false;
        
        if (Quest.Data.Id == -1)
        {
            LLSocialMediaSubscriber.OpenUrlForPlacement("1");
        }
        else if(Quest.Data.Id == -2)
        {
            LLSocialMediaSubscriber.OpenUrlForPlacement("2");
        }
		// The id is passed by value, so the coroutine acts on the quest that was tapped even if
		// Quest changes before it resumes.
		StartCoroutine(SpecialQuestCallback(Quest.Data.Id));
	}

	/// <summary>
	/// Chooses the picture from _specialQuest rather than from the id; id -1 gets one picture and
	/// every other special id gets the other.
	/// </summary>
	private void UpdateProgressPicture()
	{
		if(_specialQuest)
		{
			_counterIcon.Sprite.SetSprite(Quest.Data.Id == -1 ? "Insta" : "Twittor");
            _counterIcon.Color = Color.white;
		}
		else
		{
			_counterIcon.Sprite.SetSprite("QuestProgress");
            _counterIcon.Color = Palette.Gray;
        }
	}

	/// <summary>
	/// A null quest shows the completed caption in the quest text. Special quests keep the "GetIt"
	/// counter text set when the mode switched, and ordinary ones show abbreviated current / target
	/// values.
	/// </summary>
	public void UpdateValues()
	{
		Quest quest = Quest;
		if (quest != null)
		{
		    if (quest.Data.Id < 0)
		    {
		        if (!_specialQuest)
		        {
		            _specialQuest = true;
		            UpdateSpecialText();
		            UpdateProgressPicture();
		        }
		    }
		    else
		    {
		        if (_specialQuest)
		        {
		            _specialQuest = false;
		            UpdateProgressPicture();
		        }

		        // Example: current 1500 of target 20000 shows as "1K / 20K".
		        _counterText.Text = string.Format("{0} / {1}",
		            FormatIntValue(quest.CurrentValue),
		            FormatIntValue(quest.TargetValue));
		    }

		    _questText.Text = quest.Text;
		    _rewardText.Text = quest.Data.Reward.ToString();
		}
	    else
	    {
	        _questText.Text = LangLibrary.GetText("QuestControl.Completed");
	    }

        // The stamp is resized to the caption width plus PADDING and pinned to the bottom-right
        // corner. With a 600x160 panel and a 100-wide caption: size 130x40, position (230, -55).
        _completedText.Text = LangLibrary.GetText("QuestControl.Completed").ToUpper();
		_completedStamp.Size = new Vector3(_completedText.Size.x + PADDING, 40, 0);
		Vector2 size = _completedStamp.Size;
		_completedStamp.transform.localPosition = new Vector3((_size.x - size.x) * 0.5f - 5, (size.y - _size.y) * 0.5f + 5, -0.1f);
        
	}

	/// <summary>
	/// Acts only for negative ids, so calling it on an ordinary quest leaves the counter text
	/// untouched.
	/// </summary>
	public void UpdateSpecialText()
	{
		if (Quest == null || Quest.Data.Id >= 0)
		{
			return;
		}

		_counterText.Text = LangLibrary.GetText("QuestControl.GetIt");
	}

	/// <summary>
	/// Divides by 1000 with integer truncation while the quotient is non-zero and appends one K per
	/// division. Example: 1234567 -&gt; 1234 -&gt; 1 gives "1KK", 1999 gives "1K", 999 stays "999".
	/// No int can reach a fourth division, so the default branch serves only values below 1000 in
	/// magnitude.
	/// </summary>
	private string FormatIntValue(int value)
	{
		int steps = 0;
		int valueIn1000 = value;

		while (steps < 4)
		{
			int result = valueIn1000 / 1000;
			if (result == 0)
			{
				break;
			}

			valueIn1000 = result;

			steps++;
		}

		switch (steps)
		{
			case 1:
				return valueIn1000 + "K";

			case 2:
				return valueIn1000 + "KK";

			case 3:
				return valueIn1000 + "KKK";

			default:
				return valueIn1000.ToString();
		}
	}

	/// <summary>
	/// Resets the stamp to invisible at double scale. After the delay it plays the sound, fades in
	/// while bouncing to scale 1 over 0.5 s, and only then launches the coin puff. StopAllActions
	/// keeps a new call from stacking on a stamp animation still running; the caption fades in on
	/// the same delay.
	/// </summary>
	public void RunCompletedAnimation(float delay = 0)
	{
		_completedStamp.StopAllActions();
		_completedStamp.Color = Help.SetOpacity(_completedStamp.Color, 0);
		_completedStamp.Scale = new Vector3(2f, 2f, 2f);

		_completedText.Color = Help.SetOpacity(_completedText.Color, 0);

		_completedText.RunAction(new ActionSequence(
			new ActionDelay(delay),
			new ActionOpacityTo(1, 0.5f)
		));

		_completedStamp.RunAction(new ActionSequence(
			new ActionDelay(delay),
			new ActionCallFunc(fu =>
			{
				SoundManager.Instance.PlaySfx("Audio/SFX/task_completed", false);
			}),
			new ActionUnion(
				new ActionOpacityTo(1, 0.5f),
				new ActionEaseBounceOut(new ActionScaleTo(1, 0.5f))
			),
			new ActionCallFunc(fu =>
			{
				// Coins fly from the stamp toward the gameplay coin counter, or to the top center
				// of the screen when there is no Gameplay instance; the z offset draws them in
				// front.
				MoneyPuff.Show(MoneyPuff.Types.Coins, Quest.Data.Reward, 
					      Help.Translate(
						      _completedStamp.transform.position, 0, 0,
						      -10),
					Gameplay.Instance != null
						? Gameplay.Instance.CoinsPosition
						: Help.Translate(
							DScreen.Center, 0, DScreen.MaxPoint.y,
							transform.position.z - 1),
					0, () =>
					{
                        // The reward is credited only in the puff's completion callback, using
                        // Quest as it stands at that moment, and is reported with the rounded
                        // amount.
                        Player.Instance.StarCoins += Quest.Data.Reward;
						Analytics.CustomEvent(
							"gems_daily", 
							new Dictionary<string, object>{{
									"gems_daily",
									GameplayHelper.AnalyticsRound(Quest.Data.Reward)
									}
								}
							);
					});
			})
		));
	}
    
	/// <summary>
	/// After one second sets the player flag for id -1 or -2 and re-enables the touch that OnTap
	/// turned off. It then asks QuestManager to re-evaluate quests so the special quest can
	/// complete. Other negative ids skip the flag but still re-enable touch.
	/// </summary>
	private IEnumerator SpecialQuestCallback(int id)
	{
	    yield return new WaitForSeconds(1f);
	    
	    if (id == -1)
            Player.Instance.ZenrariaInstagramm = true;
        else if(id == -2)
            Player.Instance.GarrarexTwitter = true;
        
        SceneController.Instance.TouchEnabled = true;

        QuestManager.Instance.CheckQuests();
	}
}
