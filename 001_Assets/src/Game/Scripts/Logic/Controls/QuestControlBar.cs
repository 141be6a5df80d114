/*
 * Shows three star slots, the quest chest and the overall time left inside the quest panel.
 * QuestControl calls the parameterless Load on the panel, while this bar must be built with
 * Load(Vector2), because the parameterless overload throws. SetStarsCount fills the first count
 * slots and brings the chest back when fewer than three are filled. OpenChest plays the chest
 * reward sequence and hands its callback to the splash.
 */
using Alpha;
using UnityEngine;

public class QuestControlBar : KGUI
{
	private class Star
	{
		public bool Visible;

		public KSprite Slot;

		public KSprite Body;

		public KSprite Shadow;
	}

	private KSprite _chest;

	private KSprite _chestShadow;

	private KText _timer;

	/// <summary>
	/// Slot, shadow and body sprites per star; Visible tracks the body's shown state so
	/// SetStarVisible can skip repeats.
	/// </summary>
	private Star[] _stars = new Star[3];

	/// <summary>
	/// Starts at -1 so the first SetStarsCount call always applies.
	/// </summary>
	private int _starsCount = -1;

	public override void Load()
	{
		throw new System.NotSupportedException();
	}

	public void Load(Vector2 size)
	{
		_size = size;
		base.Load();
		_chest = new GameObject("chest").AddComponent<KSprite>();
		_chest.transform.parent = transform;
		_chest.transform.localPosition = new Vector3(_size.x * 0.5f - 60f, 0f, -0.2f);
		_chest.Load("Atlases/Gameplay/Gameplay", "QuestChest");
		_chestShadow = new GameObject("chestShadow").AddComponent<KSprite>();
		_chestShadow.transform.parent = transform;
		_chestShadow.transform.localPosition = _chest.transform.localPosition.Translate(22f, -18f, 0.1f);
		_chestShadow.Load("Atlases/Gameplay/Gameplay", "QuestChestShadow");
		int count = _stars.Length;
		Vector3 localPosition = new Vector3(-_size.x * 0.5f + 60f, 0f, -0.1f);
		// Stars run from 60 in from the left edge to 180 short of the right edge. With the 450
		// width QuestControl passes, they sit at -165, -60 and 45, 105 apart, and the chest sits
		// at 165.
		float step = (_size.x * 0.5f - 180f - localPosition.x) / (count - 1);
		for (int i = 0; i < count; i++)
		{
			Star star = new Star();
			// Stars start marked visible, so the first SetStarsCount hides every slot at or above
			// the count.
			star.Visible = true;
			star.Slot = new GameObject("slot").AddComponent<KSprite>();
			star.Slot.transform.parent = transform;
			star.Slot.transform.localPosition = localPosition;
			star.Slot.Load("Atlases/Gameplay/Gameplay", "QuestStarSlot");
			star.Shadow = new GameObject("shadow").AddComponent<KSprite>();
			star.Shadow.transform.parent = transform;
			star.Shadow.transform.localPosition = localPosition.Translate(14f, -16f, -0.1f);
			star.Shadow.Load("Atlases/Gameplay/Gameplay", "QuestStarShadow");
			star.Body = new GameObject("body").AddComponent<KSprite>();
			star.Body.transform.parent = transform;
			star.Body.transform.localPosition = localPosition.Translate(0f, 0f, -0.2f);
			star.Body.Load("Atlases/Gameplay/Gameplay", "QuestStar");
			localPosition.x += step;
			_stars[i] = star;
		}
		_timer = new GameObject("timer").AddComponent<KText>();
		_timer.transform.parent = transform;
		_timer.FontPath = "Fonts/PT_Sans-Bold";
		_timer.FontSize = 20;
		_timer.Color = Color.white;
		UpdateValues();
	}

	public void UpdateValues()
	{
		_timer.Text = QuestManager.Instance.OverallTimeLeftString();
	}

	public void SetStarsCount(int count, bool animate = true)
	{
		if (_starsCount == count)
		{
			return;
		}
		_starsCount = count;
		if (_starsCount < _stars.Length)
		{
			// Fewer than three stars means the chest is back in play, so the 60-unit shift
			// QuestControl applies after all quests finish is undone here.
			transform.localPosition = new Vector3(0f, transform.localPosition.y, transform.localPosition.z);
			ResetChest();
		}
		for (int i = 0; i < _stars.Length; i++)
		{
			SetStarVisible(i, i < _starsCount, animate);
		}
	}

	public void SetChestVisible(bool visible)
	{
		_chest.Color = (visible ? Color.white : Palette.WhiteTransparent);
		_chestShadow.Color = (visible ? Color.white : Palette.WhiteTransparent);
		SetTimerPosition(!visible);
	}

	private void SetTimerPosition(bool allCompleted)
	{
		// With the chest shown, the timer sits 68 units below it; with the chest gone, it moves to
		// a fixed spot near the bar's right.
		_timer.transform.localPosition = (allCompleted ? new Vector3(125f, 68f, -4f) : _chest.transform.localPosition.Translate(0f, -68f, -4f));
	}

	/// <summary>
	/// Undoes the scale, rotation, z offset and transparency left by OpenChest.
	/// </summary>
	public void ResetChest()
	{
		_chest.StopAllActions();
		_chest.Scale = new Vector3(1f, 1f, 1f);
		_chest.Rotation = Vector3.zero;
		_chest.transform.localPosition = _chest.transform.localPosition.SetZ(-0.2f);
		SetChestVisible(true);
	}

	/// <summary>
	/// Moves the chest 5 units forward, then pops it to 1.5 scale and back, shakes it with
	/// alternating 3 and 5 degree tilts, and spawns the splash. After that it grows to 6 times its
	/// size while fading and turning. The shadow fades out after 0.6 seconds. callback reaches the
	/// caller only through the splash.
	/// </summary>
	public void OpenChest(int reward, System.Action callback = null)
	{
		QuestControlSplash splash = new GameObject("splash").AddComponent<QuestControlSplash>();
		splash.transform.position = DScreen.Center.Translate(0f, 0f, transform.position.z - 5f);
		splash.Load(reward);
		SoundManager.Instance.PlaySfx("Audio/SFX/mission_accomplished");
		Vector3 smallTilt = new Vector3(0f, 0f, 3f);
		Vector3 bigTilt = new Vector3(0f, 0f, 5f);
		_chest.transform.Translate(0f, 0f, -5f);
		_chest.RunAction(new ActionSequence(new ActionEaseExponentialOut(new ActionScaleTo(1.5f, 0.2f, Axes.All)), new ActionEaseBounceOut(new ActionScaleTo(1f, 0.3f, Axes.All)), new ActionDelay(0.2f), new ActionRotateTo(smallTilt, 0.01f), new ActionDelay(0.1f), new ActionRotateTo(-smallTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(smallTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(-smallTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(smallTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(-smallTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(bigTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(-bigTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(bigTilt, 0.01f), new ActionDelay(0.05f), new ActionRotateTo(-bigTilt, 0.01f), new ActionDelay(0.05f), new ActionCallFunc(delegate
		{
			ShowSplash(splash, callback);
		}), new ActionUnion(new ActionScaleTo(6f, 0.5f, Axes.All), new ActionOpacityTo(0f, 0.5f), new ActionRotateTo(bigTilt * 2f, 0.5f))));
		_chest.RunAction(new ActionSequence(new ActionDelay(0.6f), new ActionScaleTo(1.2f, 0.7f, Axes.All)));
		_chestShadow.RunAction(new ActionSequence(new ActionDelay(0.6f), new ActionOpacityTo(0f, 1f)));
		SetTimerPosition(true);
	}

	private void ShowSplash(QuestControlSplash splash, System.Action callback)
	{
		// The splash flies to the coin counter when a Gameplay instance exists, otherwise to half
		// the screen width at full screen height.
		Vector3 target = DScreen.Size;
		if (Gameplay.Instance != null)
		{
			target = Gameplay.Instance.CoinsPosition;
		}
		else
		{
			target.x *= 0.5f;
		}
		splash.Show(_chest.transform.position, target, callback);
	}

	/// <summary>
	/// A hidden star body is transparent and doubled in scale, so showing it shrinks it into its
	/// slot while it fades in.
	/// </summary>
	private void SetStarVisible(int idx, bool visible, bool animate = true)
	{
		Star star = _stars[idx];
		if (visible != star.Visible)
		{
			star.Visible = visible;
			star.Body.StopAllActions();
			star.Shadow.StopAllActions();
			if (animate)
			{
				star.Body.RunAction(new ActionEaseElasticOut(new ActionUnion(new ActionOpacityTo(visible ? 1f : 0f, 0.5f), new ActionScaleTo(visible ? 1f : 2f, 0.5f, Axes.All)), Mathf.PI / 4f));
				star.Shadow.RunAction(new ActionEaseElasticOut(new ActionOpacityTo(visible ? 1f : 0f, 0.5f), Mathf.PI / 4f));
			}
			else
			{
				star.Body.Color = star.Body.Color.SetOpacity(visible ? 1f : 0f);
				star.Body.Scale = Vector3.one * (visible ? 1f : 2f);
				star.Shadow.Color = star.Shadow.Color.SetOpacity(visible ? 1f : 0f);
			}
		}
	}
}
