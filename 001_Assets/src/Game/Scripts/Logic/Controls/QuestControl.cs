/*
 * A singleton quest panel that sits just off the right screen edge and slides in and out, opened
 * by a pin button that stays on screen or by dragging the panel. SetVisible moves the panel and
 * calls OnShow or OnHide twice, before and after the slide. In between, _inProgress blocks taps,
 * button presses and the back button. Quest events (SetQuestCompleted, SetQuestReplaced,
 * AllQuestsCompleted) queue hidden replacement items or a chest reward. Once a second, while the
 * panel is open and idle, Update refreshes values and plays the queued completions first, then the
 * reward, then the replacements. AllQuestsCompleted also starts an auto-close timer, and Hide does
 * nothing until that timer closes the panel itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alpha;
using Hive;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Analytics;

public class QuestControl : KGUI, IBackCatcher
{
	public const float PADDING = 15f;
	public const float DEPTH = -60f;
	private static QuestControl _instance = null;
	private KSlicedSprite _back;
	private KText _caption;
	private KText _description;
	private KSpriteButton _button;
	private KSprite _star;
	private QuestControlBar _bar;
	private QuestControlItem[] _items;
	/// <summary>
	/// Items waiting to be flipped in by ShowReplacedItems, one slot per visible item index; null
	/// means nothing is pending.
	/// </summary>
	private QuestControlItem[] _replacedItems = new QuestControlItem[3];
	/// <summary>
	/// Completed-quest items waiting for ShowCompletedItems, indexed like _items.
	/// </summary>
	private QuestControlItem[] _completedItems = new QuestControlItem[3];
	private float _min_x;
	private float _max_x;
	/// <summary>
	/// Offset between the panel's x and the finger's world x, captured when a pan begins.
	/// </summary>
	private float _pan_dx = -1f;
	/// <summary>
	/// Seconds left before the panel closes itself; it counts down only while _autoCloseEnabled is
	/// set.
	/// </summary>
	private float _autoCloseTime = -1f;
	private bool _visible;
	private bool _buttonVisible;
	private Vector2 _itemSize;
	private bool _inProgress;
	/// <summary>
	/// Time gathered toward the next once-a-second refresh in Update.
	/// </summary>
	private float _updateTime;
	private bool _autoCloseEnabled;
	/// <summary>
	/// Chest reward waiting to be paid out by ShowAllQuestsCompleted; zero means none.
	/// </summary>
	private int _allQuestsCompletedReward;

	/// <summary>
	/// Creates and loads the control on first access and keeps it across scene loads, so every
	/// caller shares one panel.
	/// </summary>
	public static QuestControl Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("QuestControl").AddComponent<QuestControl>();
				_instance.Load();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public bool ContentVisible
	{
		get
		{
			return _visible;
		}
	}

	public float ButtonY
	{
		get
		{
			return _button.transform.position.y;
		}
	}

	public override void Load()
	{
		base.Load();
		// x is one unit past the right screen edge, so at this _max_x the whole panel is off
		// screen; _min_x, the panel width to the left, is the fully open position.
		Vector3 position = new Vector3(DScreen.MaxPoint.x + 1f, GameConst.GUI_BOTTOM - 57f, DEPTH);
		transform.position = position;
		_size = new Vector2(480f, 850f);
		_min_x = position.x - _size.x;
		_max_x = position.x;
		gameObject.AddComponent<MeshRenderer>();
		gameObject.AddComponent<PanGesture>().StateChanged += OnPanStateChanged;
		gameObject.AddComponent<TapGesture>().StateChanged += (object gesture, GestureStateChangeEventArgs args) =>
		{
			if (_visible && !_inProgress && args.State == Gesture.GestureState.Ended)
			{
				Hide();
			}
		};
		_back = new GameObject("Back").AddComponent<KSlicedSprite>();
		_back.transform.parent = transform;
		// The back is centred at half the size, so the control's origin is the panel's lower-left
		// corner.
		_back.transform.localPosition = _size * 0.5f;
		_back.Color = Palette.ButtonDark;
		_back.Load("Atlases/Gameplay/Gameplay", "Rect");
		_back.Size = _size;
		// The collider is far larger than the panel, so the back catches touches well beyond its
		// visible rectangle while it is active.
		_back.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4096f, 4096f);
		_button = new GameObject("QuestButton").AddComponent<KSpriteButton>();
		_button.transform.parent = transform;
		_button.CollectionPath = "Atlases/Gameplay/Gameplay";
		_button.NormalSpritePath = "QuestPinButton";
		_button.NormalColor = _button.DisabledColor = _button.PressedColor = Palette.ButtonDark;
		_button.Load();
		// A negative x places the button left of the panel's edge, so it stays on screen while the
		// panel is hidden.
		_button.transform.localPosition = new Vector3(-20f, 57f, -1f);
		_button.OnPressed += delegate
		{
			if (!_inProgress)
			{
				SetVisible(!_visible);
			}
		};
		_button.GetComponent<TapGesture>().TimeLimit = 0.5f;
		_star = new GameObject("Star").AddComponent<KSprite>();
		_star.transform.parent = _button.transform;
		_star.transform.localPosition = new Vector3(-15f, 0f, -0.1f);
		_star.Load("Atlases/Gameplay/Gameplay", "QuestPinStar");
		_star.Color = Palette.ButtonsGray;
		Vector2 contentSize = new Vector2(_size.x - 30f, 0f);
		Vector3 contentPosition = new Vector3(0f, _size.y * 0.5f - 60f, -0.1f);
		_caption = new GameObject("Caption").AddComponent<KText>();
		_caption.transform.parent = _back.transform;
		_caption.transform.localPosition = contentPosition.Translate(0f, 8f, -4f);
		_caption.Color = Color.white;
		_caption.FontPath = "Fonts/PT_Sans-Bold";
		_caption.FontSize = 30;
		contentPosition.y -= 60f;
		_description = new GameObject("Description").AddComponent<KText>();
		_description.transform.parent = _back.transform;
		_description.transform.localPosition = contentPosition.Translate(0f, 0f, -2f);
		_description.Color = Palette.ButtonsGray;
		_description.FontPath = "Fonts/PT_Sans-Regular";
		_description.FontSize = 24;
		_description.MaxWidth = contentSize.x * 0.8f;
		contentPosition.y -= 120f;
		_bar = new GameObject("bar").AddComponent<QuestControlBar>();
		_bar.transform.parent = _back.transform;
		_bar.transform.localPosition = contentPosition;
		_bar.Load(new Vector2(_size.x - 30f, 100f));
		_items = new QuestControlItem[3];
		_itemSize = new Vector2(contentSize.x, 150f);
		for (int i = 0; i < _items.Length; i++)
		{
			_items[i] = CreateItem(i);
		}
		// Forced, without animation, because the starting state must be applied even though the
		// fields already hold false.
		SetVisible(false, false, true);
		SetButtonVisible(false, false, true);
		int completedQuestsCount = QuestManager.Instance.CompletedQuestsCount;
		_bar.SetStarsCount(completedQuestsCount, false);
		// With every quest done the chest is hidden, so the bar moves 60 units right;
		// QuestControlBar.SetStarsCount puts x back to 0 once fewer stars are set.
		if (completedQuestsCount == QuestManager.Instance.Quests.Length)
		{
			_bar.transform.Translate(60f, 0f, 0f);
		}
		_bar.SetChestVisible(completedQuestsCount != QuestManager.Instance.Quests.Length);
		UpdateLocalization(false);
	}

	/// <summary>
	/// Rows are counted from the top: index is flipped so item 0 sits highest. With the 850 panel
	/// height, 150 item height and PADDING 15, index 0 becomes 2 and y = -425 + 375 + 45 = -5,
	/// while index 2 gives y = -425 + 75 + 15 = -335.
	/// </summary>
	private QuestControlItem CreateItem(int index, bool hidden = false)
	{
		QuestControlItem questControlItem = new GameObject("Item").AddComponent<QuestControlItem>();
		questControlItem.Load(_itemSize, index);
		questControlItem.transform.parent = _back.transform;
		index = _items.Length - index - 1;
		questControlItem.transform.localPosition = new Vector3(0f, -_size.y * 0.5f + _itemSize.y * (0.5f + index) + PADDING * (1f + index), -0.1f);
		if (hidden)
		{
			questControlItem.gameObject.SetActive(false);
		}
		return questControlItem;
	}

	public void UpdateLocalization(bool descriptionOnly = false)
	{
		_caption.Text = LangLibrary.GetText("QuestControl.Caption").ToUpper();
		_description.Text = LangLibrary.GetText((QuestManager.Instance.CompletedQuestsCount != 3) ? "QuestControl.Description" : "QuestControl.LabelOfWaiting");
		for (int i = 0; i < _items.Length; i++)
		{
			_items[i].UpdateValues();
		}
		if (_items[0] != null)
		{
			_items[0].UpdateSpecialText();
		}
	}

	/// <summary>
	/// beforeTransition is true when the slide starts and false when it ends, as called from
	/// SetVisible.
	/// </summary>
	protected void OnShow(bool beforeTransition)
	{
		if (beforeTransition)
		{
			_inProgress = true;
			for (int i = 0; i < _items.Length; i++)
			{
				_items[i].UpdateValues();
			}
			_back.gameObject.SetActive(true);
			// Registers with the back-button stack; OnHide(false) frees the registration.
			BackButtonHelper.Instance.Add(this);
			QuestManager.Instance.CheckQuests();
		}
		else
		{
			_inProgress = false;
			if (Player.Instance.QuestTutorial)
			{
				// These tutorial steps run only while the quest tutorial flag is set. The second
				// step clears that flag, offers the VIP subscription to non-VIP players and may
				// log whether notification permission was granted.
				TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Quests"), LangLibrary.GetTutorial("dictator_tutorial_17"), delegate
				{
					LocalNotifications.RequestPermissions();
				});
				TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.ThatIsAll"), LangLibrary.GetTutorial("dictator_tutorial_15"), delegate
				{
					Player.Instance.QuestTutorial = false;
					if (!Player.Instance.Vip)
					{
						if (Gameplay.Instance != null)
						{
							Gameplay.Instance.ShowVipButtonIfNoVipStatus();
						}
						SceneController.Instance.DialogsPool.ShowDialog(Dialogs.VipSubscription());
					}
					if (!Player.Instance.NotifyAboutAdviser)
					{
						Analytics.CustomEvent("notification", new Dictionary<string, object>
						{
							{
								"permission_granted",
								LocalNotifications.HasPermissions
							}
						});
					}
				});
			}
		}
	}

	protected void OnHide(bool beforeTransition)
	{
		if (beforeTransition)
		{
			_inProgress = true;
			_autoCloseEnabled = false;
		}
		else
		{
			_inProgress = false;
			_back.gameObject.SetActive(false);
			BackButtonHelper.Instance.Free(this);
		}
	}

	protected void Update()
	{
		// The countdown keeps running while animations play or the panel is closed; only the
		// closing below waits for an idle frame.
		if (_autoCloseEnabled && _autoCloseTime > 0f)
		{
			_autoCloseTime -= Time.deltaTime;
		}
		if (!_inProgress && _back.gameObject.activeInHierarchy)
		{
			// Refresh only once per second. For example, 1.03 gathered seconds leave 0.03 after
			// the modulo. Each early return also skips the auto-close check below for that frame.
			_updateTime += Time.deltaTime;
			if (_updateTime < 1f)
			{
				return;
			}
			_updateTime %= 1f;
			_bar.UpdateValues();
			for (int i = 0; i < _items.Length; i++)
			{
				_items[i].UpdateValues();
			}
			// Order gives completed quests first, then the chest reward, then replaced quests;
			// each method returns true while its animation runs.
			if (ShowCompletedItems())
			{
				return;
			}
			if (ShowAllQuestsCompleted())
			{
				return;
			}
			if (ShowReplacedItems())
			{
				return;
			}
		}
		if (_autoCloseEnabled && _autoCloseTime <= 0f)
		{
			// The flag is cleared before calling Hide, because Hide returns at once while it is
			// set.
			_autoCloseEnabled = false;
			Hide(true, delegate
			{
				if (QuestManager.Instance.CompletedQuestsCount == QuestManager.Instance.Quests.Length)
				{
					_bar.transform.Translate(60f, 0f, 0f);
					UpdateLocalization(true);
				}
			});
		}
	}

	/// <summary>
	/// Gives null while a transition or animation runs, and otherwise an action that hides the
	/// panel.
	/// </summary>
	public System.Action OnBackButtonPressed
	{
		get
		{
			if (_inProgress)
			{
				return null;
			}
			return delegate
			{
				Hide();
			};
		}
	}

	/// <summary>
	/// While the panel is open, the new item is queued hidden for an animated flip in Update; while
	/// closed, the existing item just re-syncs with no animation. A second call for the same index
	/// destroys the pending item first.
	/// </summary>
	public void SetQuestReplaced(int index)
	{
		if (_visible)
		{
			if (_replacedItems[index] != null)
			{
				Destroy(_replacedItems[index].gameObject);
			}
			_replacedItems[index] = CreateItem(index, true);
		}
		else
		{
			_items[index].SyncQuest();
			_bar.SetStarsCount(QuestManager.Instance.CompletedQuestsCount, false);
		}
		UpdateLocalization(true);
	}

	/// <summary>
	/// Queues a hidden item for the completion flip. If the panel is closed it opens, and
	/// _updateTime is set to 1 so the first idle Update after opening plays the flip at once.
	/// </summary>
	public void SetQuestCompleted(int index)
	{
		if (_completedItems[index] != null)
		{
			Destroy(_completedItems[index].gameObject);
		}
		_completedItems[index] = CreateItem(index, true);
		if (!_visible)
		{
			_updateTime = 1f;
			Show();
		}
	}

	/// <summary>
	/// Arms a 4-second auto-close; the reward itself is paid by ShowAllQuestsCompleted in Update.
	/// </summary>
	public void AllQuestsCompleted(int reward)
	{
		_allQuestsCompletedReward = reward;
		_autoCloseEnabled = true;
		_autoCloseTime = 4f;
	}

	private void OnPanStateChanged(object sender, GestureStateChangeEventArgs e)
	{
		// Dragging works only while the pin button is shown.
		if (!_buttonVisible)
		{
			return;
		}
		PanGesture panGesture = (PanGesture)sender;
		switch (e.State)
		{
		case Gesture.GestureState.Began:
			StopAction(1);
			_pan_dx = transform.localPosition.x - SceneController.Instance.camera.ScreenToWorldPoint(panGesture.ScreenPosition).x;
			break;
		case Gesture.GestureState.Changed:
		{
			float x = SceneController.Instance.camera.ScreenToWorldPoint(panGesture.ScreenPosition).x;
			Vector3 localPosition = transform.localPosition;
			// Clamped between the open (_min_x) and closed (_max_x) x. The back turns off only
			// when the panel is fully closed.
			localPosition.x = Mathf.Clamp(_pan_dx + x, _min_x, _max_x);
			_back.gameObject.SetActive(localPosition.x != _max_x);
			transform.localPosition = localPosition;
			break;
		}
		case Gesture.GestureState.Ended:
			_pan_dx = -1f;
			// A flick of at least 5 world units right closes and 5 left opens. Otherwise the panel
			// snaps to the nearer side: with _min_x 100 and _max_x 580, x 340 or less opens.
			if (panGesture.WorldDeltaPosition.x >= 5f)
			{
				SetVisible(false, true, true);
			}
			else if (panGesture.WorldDeltaPosition.x <= -5f)
			{
				SetVisible(true, true, true);
			}
			else
			{
				SetVisible(transform.localPosition.x <= _min_x + (_max_x - _min_x) * 0.5f, true, true);
			}
			break;
		}
	}

	/// <summary>
	/// force skips the same-state early return, which is needed after a drag because the position
	/// may differ from _visible. Without force, a matching state just runs the callback at once.
	/// </summary>
	private void SetVisible(bool visible, bool animate = true, bool force = false, EventHandler callback = null)
	{
		if (_visible == visible && !force)
		{
			if (callback != null)
			{
				callback(this, null);
			}
			return;
		}
		_visible = visible;
		if (_visible)
		{
			OnShow(true);
		}
		else
		{
			OnHide(true);
		}
		// Tag 1 marks the slide, so a new slide or a drag cancels the running one.
		StopAction(1);
		Vector3 localPosition = transform.localPosition;
		localPosition.x = (visible ? _min_x : _max_x);
		if (animate)
		{
			SoundManager.Instance.PlaySfx(visible ? "Audio/SFX/window_open" : "Audio/SFX/window_close", false);
			ActionInterval actionInterval = new ActionSequence(new ActionEaseExponentialOut(new ActionPositionTo(localPosition, 0.5f)), new ActionCallFunc(delegate
			{
				if (_visible)
				{
					OnShow(false);
				}
				else
				{
					OnHide(false);
				}
				if (callback != null)
				{
					callback(this, null);
				}
			}));
			actionInterval.Tag = 1;
			RunAction(actionInterval);
		}
		else
		{
			if (_visible)
			{
				OnShow(false);
			}
			else
			{
				OnHide(false);
			}
			transform.localPosition = localPosition;
			if (callback != null)
			{
				callback(this, null);
			}
		}
	}

	/// <summary>
	/// Fades the pin button and its star. Tag 2 keeps these fades apart from the panel's tag-1
	/// slide.
	/// </summary>
	private void SetButtonVisible(bool visible, bool animate = true, bool force = false, EventHandler callback = null)
	{
		if (_buttonVisible == visible && !force)
		{
			if (callback != null)
			{
				callback(this, null);
			}
			return;
		}
		_buttonVisible = visible;
		// Color is read before and written back after the state change, so the button keeps its
		// current tint and opacity across the switch.
		Color color = _button.Color;
		_button.State = ((!visible) ? KButton.States.Disabled : KButton.States.Normal);
		_button.Color = color;
		_button.StopAction(2);
		_star.StopAction(2);
		if (animate)
		{
			if (visible)
			{
				// The button is turned on before a fade-in, and off only after a fade-out ends.
				_button.gameObject.SetActive(true);
			}
			ActionInterval actionInterval = new ActionSequence(new ActionEaseExponentialOut(new ActionOpacityTo((!visible) ? 0f : 1f, 0.5f)), new ActionCallFunc(delegate
			{
				if (!visible)
				{
					_button.gameObject.SetActive(false);
				}
				if (callback != null)
				{
					callback(this, null);
				}
			}));
			actionInterval.Tag = 2;
			_button.RunAction(actionInterval);
			actionInterval = new ActionEaseExponentialOut(new ActionOpacityTo((!visible) ? 0f : 1f, 0.5f));
			actionInterval.Tag = 2;
			_star.RunAction(actionInterval);
		}
		else
		{
			_button.gameObject.SetActive(visible);
			_button.Color = _button.Color.SetOpacity(visible ? 1f : 0f);
			_star.Color = _star.Color.SetOpacity(visible ? 1f : 0f);
			if (callback != null)
			{
				callback(this, null);
			}
		}
	}

	public bool ButtonVisible
	{
		get
		{
			return _buttonVisible;
		}
	}

	/// <summary>
	/// Show has no guard, but Hide is ignored while the auto-close timer is armed, so neither a tap
	/// nor the back button closes the panel before it expires.
	/// </summary>
	public void Show(bool animate = true, EventHandler callback = null)
	{
		SetVisible(true, animate, false, callback);
	}

	public void Hide(bool animate = true, EventHandler callback = null)
	{
		if (_autoCloseEnabled)
		{
			return;
		}
		SetVisible(false, animate, false, callback);
	}

	public void ShowButton(bool animate = true)
	{
		SetButtonVisible(true, animate);
	}

	public void HideButton(bool animate = true)
	{
		SetButtonVisible(false, animate);
	}

	[ContextMenu("Fix position")]
	public void FixPosition()
	{
		transform.localPosition = new Vector3(DScreen.MaxPoint.x + 1f, GameConst.GUI_BOTTOM - 57f, DEPTH);
	}

	public void TryShow(bool tryOpen = true)
	{
		StartCoroutine(TryShowInternal(tryOpen));
	}

	/// <summary>
	/// During the quest tutorial the button is hidden. Otherwise the button appears and, when
	/// tryOpen is set and quests remain, the panel opens after 2 seconds.
	/// </summary>
	private IEnumerator TryShowInternal(bool tryOpen)
	{
		if (Player.Instance.QuestTutorial)
		{
			Instance.HideButton(false);
		}
		else
		{
			Instance.ShowButton(false);
			if (tryOpen && QuestManager.Instance.CompletedQuestsCount != QuestManager.Instance.Quests.Length)
			{
				yield return new WaitForSeconds(2f);
				Instance.Show(true, null);
			}
		}
	}

	/// <summary>
	/// Flips the old item out, activates the new one in its slot, destroys the old one and flips
	/// the new one in; callback runs only after the flip-in.
	/// </summary>
	private void ReplaceQuestItem(int index, QuestControlItem item, System.Action callback = null)
	{
		SoundManager.Instance.PlaySfx(Audio.FlipSfx);
		Animations.HorizontalFlipOut(_items[index], 0f, delegate
		{
			item.UpdateView();
			item.gameObject.SetActive(true);
			Destroy(_items[index].gameObject);
			_items[index] = item;
			Animations.HorizontalFlipIn(item, 0f, callback);
		});
	}

	private bool ShowCompletedItems()
	{
		// Each Show* method resets _inProgress, so it ends true only if this method started work.
		_inProgress = false;
		bool anyReplaced = false;
		for (int i = 0; i < _completedItems.Length; i++)
		{
			QuestControlItem questControlItem = _completedItems[i];
			if (questControlItem != null)
			{
				_inProgress = true;
				_completedItems[i] = null;
				questControlItem.RunCompletedAnimation(0.7f);
				if (anyReplaced)
				{
					ReplaceQuestItem(i, questControlItem);
				}
				else
				{
					// Only the first queued slot gets the callback that clears _inProgress; other
					// flips started in the same pass run without one.
					ReplaceQuestItem(i, questControlItem, delegate
					{
						_inProgress = false;
					});
					anyReplaced = true;
				}
			}
		}
		if (_inProgress)
		{
			_bar.SetStarsCount(QuestManager.Instance.CompletedQuestsCount);
		}
		return _inProgress;
	}

	private bool ShowReplacedItems()
	{
		_inProgress = false;
		bool anyReplaced = false;
		for (int i = 0; i < _replacedItems.Length; i++)
		{
			QuestControlItem questControlItem = _replacedItems[i];
			if (questControlItem != null)
			{
				_inProgress = true;
				_replacedItems[i] = null;
				if (anyReplaced)
				{
					ReplaceQuestItem(i, questControlItem);
				}
				else
				{
					ReplaceQuestItem(i, questControlItem, delegate
					{
						_inProgress = false;
					});
					anyReplaced = true;
				}
			}
		}
		if (_inProgress)
		{
			_bar.SetStarsCount(QuestManager.Instance.CompletedQuestsCount);
		}
		return _inProgress;
	}

	private bool ShowAllQuestsCompleted()
	{
		_inProgress = false;
		if (_allQuestsCompletedReward != 0)
		{
			_inProgress = true;
			// Payment, the analytics event and clearing the reward happen only when the chest
			// animation's callback runs, so _inProgress stays true until then.
			_bar.OpenChest(_allQuestsCompletedReward, delegate
			{
				_inProgress = false;
				Player.Instance.StarCoins += _allQuestsCompletedReward;
				Analytics.CustomEvent("gems_daily", new Dictionary<string, object>
				{
					{
						"gems_daily",
						GameplayHelper.AnalyticsRound(_allQuestsCompletedReward)
					}
				});
				_allQuestsCompletedReward = 0;
			});
		}
		return _inProgress;
	}
}
