/*
 * Builds the main-menu statistics page: a header, a back button returning to the general page, and
 * a vertically scrolling carousel of title-and-value counters filled from the player's lifetime
 * totals. Awake creates each counter through LoadItem, which also appends it to _items, and then
 * spaces the carousel using the last counter's height. Update keeps the first counter, the play
 * time, current every frame from the stored ticks plus the time since the present app session
 * began.
 */
using System;
using System.Collections.Generic;
using Alpha;
using UnityEngine;

public class MMStatisticPage : MMPage
{
	private KButton _backButton;

	private List<TitledCounter> _items = new List<TitledCounter>();

	private void Awake()
	{
		CreateHeader(LangLibrary.GetText("Stats.Title"));
		_backButton = CreateBackButton();
		_backButton.OnPressed += delegate
		{
			_mm.SwithToPage(MainMenuPages.General);
		};
		// The carousel is centred between these bounds: 50 units below the top GUI level and 50
		// above the standard bottom.
		float top = _guiTopLevel - 50f;
		float bottom = GameConst.GUI_BOTTOM_STD + 50f;
		CarrouselListBox carrouselListBox = new GameObject("Scroll").AddComponent<CarrouselListBox>();
		Vector2 colliderSize = new Vector2(DScreen.RefSize.x * 0.8f, 0f);
		// Counts only entries that are Achievement instances and gained, while the shown total
		// uses achievements.Count and so includes entries of any type.
		int gainedCount = 0;
		Hive.GameCenter.AchievementsCollection achievements = Hive.GameCenter.GameCenter.Achievements;
		for (int i = 0; i < achievements.Count; i++)
		{
			Achievement achievement = achievements[i] as Achievement;
			if (achievement != null && achievement.Gained)
			{
				gainedCount++;
			}
		}
		// Must stay the first LoadItem call, because Update writes the running play time into
		// _items[0] and replaces this text from the first frame on.
		LoadItem("Time", LangLibrary.GetText("Stats.TimeSpend"), new DateTime(Player.Instance.InGameTicks).ToString("HH:MM:SS"));
		LoadItem("Turns", LangLibrary.GetText("Stats.Turns"), Player.Instance.TotalTurns.ToString());
		LoadItem("Turns", LangLibrary.GetText("Stats.LongestRule"), Player.Instance.MaxTurnsInOneSession.ToString());
		LoadItem("Money", LangLibrary.GetText("Stats.MoneySpend"), Help.FormatMoney(Player.Instance.TotalMoneySpend));
		LoadItem("Money", LangLibrary.GetText("Stats.MoneyIncome"), Help.FormatMoney(Player.Instance.TotalMoneyIncome));
		LoadItem("Consul", LangLibrary.GetText("Stats.ConsulUsed"), Player.Instance.ConsulUsed.ToString());
		LoadItem("Revolutions", LangLibrary.GetText("Stats.Revolutions"), Player.Instance.Revolutions.ToString());
		LoadItem("Plots", LangLibrary.GetText("Stats.PlotsRemoved"), Player.Instance.PlotsRemoved.ToString());
		LoadItem("Achievements", LangLibrary.GetText("Stats.AchievementsGained"), $"{gainedCount} / {achievements.Count}");
		LoadItem("YesAnswers", LangLibrary.GetText("Stats.Yes"), Player.Instance.YesAnswers.ToString());
		LoadItem("NoAnswers", LangLibrary.GetText("Stats.No"), Player.Instance.NoAnswers.ToString());
		LoadItem("Audience", LangLibrary.GetText("Stats.Audience"), Player.Instance.AllAudienceCount.ToString());
		LoadItem("Warnings", LangLibrary.GetText("Stats.Warnings"), Player.Instance.WarningsCount.ToString());
		LoadItem("GoldCross", LangLibrary.GetText("Stats.GoldCross"), Player.Instance.GoldCrossGained.ToString());
		LoadItem("Jails", LangLibrary.GetText("Stats.FactionsJailed"), Player.Instance.TotalJails.ToString());
		LoadItem("Bribes", LangLibrary.GetText("Stats.Bribes"), Player.Instance.TotalBribes.ToString());
		LoadItem("Passions", LangLibrary.GetText("Stats.PassionsAccepted"), Player.Instance.PopularPassionsAccepted.ToString());
		LoadItem("Passions", LangLibrary.GetText("Stats.PassionsDeclined"), Player.Instance.PopularPassionsDeclined.ToString());
		LoadItem("SecurityKilled", LangLibrary.GetText("Stats.SecurityHired"), Player.Instance.SecurityHired.ToString());
		LoadItem("SecurityKilled", LangLibrary.GetText("Stats.SecurityKilled"), Player.Instance.SecurityKilled.ToString());
		LoadItem("WarsVictored", LangLibrary.GetText("Stats.WarsVictored"), Player.Instance.WarsVictored.ToString());
		LoadItem("WarsDefeated", LangLibrary.GetText("Stats.WarsDefeated"), Player.Instance.WarsDefeated.ToString());
		LoadItem("Plagues", LangLibrary.GetText("Stats.Plagues"), Player.Instance.Plagues.ToString());
		// The last counter is kept only for its size; the carousel spacing below uses its height
		// for every row.
		TitledCounter item = LoadItem("Cataclysms", LangLibrary.GetText("Stats.Cataclysms"), Player.Instance.Cataclysms.ToString());
		carrouselListBox.transform.parent = base.transform;
		carrouselListBox.transform.localPosition = new Vector3(DScreen.Center.x, bottom + (top - bottom) * 0.5f, 0f);
		carrouselListBox.Orientation = CarrouselMenu.ScrollOrientation.Vertical;
		carrouselListBox.Style = CarrouselMenu.ScrollStyle.Round;
		// Neighbouring rows sit one counter height plus 30 apart.
		carrouselListBox.DistanceStep = item.Size.y + 30f;
		carrouselListBox.ScaleStep = 0.3f;
		colliderSize = DScreen.RefSize * 0.8f;
		// The collider is 80% of the reference screen wide and 7.9 steps tall; on iPhone X the
		// step grows by 10 and the collider by 80.
		colliderSize.y = carrouselListBox.DistanceStep * 7.9f;
		if (Hive.iPhone.IsIPhoneX)
		{
			carrouselListBox.DistanceStep += 10f;
			colliderSize.y += 80f;
		}
		carrouselListBox.ColliderSize = colliderSize;
		carrouselListBox.AddChilds(_items.ToArray());
		carrouselListBox.Load();
		BoxCollider2D leftCollider = carrouselListBox.LeftCollider;
		// Both side colliders get the full screen width and a height 50 less than the carousel
		// gave them; the left one then moves 25 up and the right one 25 down.
		Vector2 size = new Vector2(DScreen.Size.x, carrouselListBox.RightCollider.size.y - 50f);
		carrouselListBox.RightCollider.size = size;
		leftCollider.size = size;
		leftCollider.offset += new Vector2(0f, 25f);
		carrouselListBox.RightCollider.offset -= new Vector2(0f, 25f);
	}

	/// <summary>
	/// Creates a counter GameObject named after the key, sets colours and title, loads it centred,
	/// then sets the value; the name need not be unique, as several calls share one.
	/// </summary>
	private TitledCounter LoadItem(string name, string title, string value)
	{
		TitledCounter titledCounter = new GameObject(name).AddComponent<TitledCounter>();
		titledCounter.TextColor = Color.white;
		titledCounter.TitleColor = Palette.TextGray;
		titledCounter.TitleText = title;
		titledCounter.Load(TextLabel.HorizontalAlignment.Center);
		titledCounter.Text = value;
		_items.Add(titledCounter);
		return titledCounter;
	}

	protected override void Update()
	{
		// Play time is the stored InGameTicks plus the ticks elapsed since
		// AppDelegate.SessionTicks; for example 2 hours stored plus 5 minutes 7 seconds of this
		// session shows 2:05:07.
		TimeSpan timeSpan = new TimeSpan(Player.Instance.InGameTicks + (Player.Instance.SafeUtcNow.Ticks - AppDelegate.SessionTicks));
		// TotalHours is cast to int, so 26 hours show as 26 instead of wrapping at a day.
		_items[0].Text = $"{(int)timeSpan.TotalHours}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
		base.Update();
	}
}
