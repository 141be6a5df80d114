/*
 * Builds the achievements screen once, in Awake. It creates a header, a back button that returns
 * to the general page, and two icon buttons that open the GameCenter achievement and leaderboard
 * views. Below them is a vertical carousel holding one AchievementView per entry of
 * GameCenter.Achievements. The controls are placed relative to the back button and the page's top
 * GUI level. The carousel spacing comes from the size of the loaded views, so the views are loaded
 * before the carousel is configured.
 */
using System;
using UnityEngine;
using Alpha;

using Hive.GameCenter;

using Hive;

public class MMAchievementsPage: MMPage
{
	// ================================================================================================================
	public MMAchievementsPage()
	{
	}

	private void Awake()
	{
		// set header
		CreateHeader(LangLibrary.GetText("Achievements.Title"));

		// back button
		CreateBackButton();
		// The back button is moved 100 units right, and both icon buttons below are positioned
		// from this shifted spot.
		BackButton.transform.Translate(100f, 0f, 0f);
		BackButton.OnPressed += (sender, e) =>
		{
			_mm.SwithToPage(MainMenuPages.General);
		};

		// obj for view achievements
		var btnAchv = new GameObject("achv").AddComponent<KSpriteButton>();
		btnAchv.transform.parent = transform;
		// Placed 60 units left of the back button's left edge (half its width left of its centre).
		// The leaderboards button uses 160, so the two icons sit 100 units apart.
		btnAchv.transform.localPosition = BackButton.transform.localPosition.Translate(-BackButton.Size.x * .5f - 60f, 0f, 0f);
		btnAchv.CollectionPath = "Atlases/MainMenu/MainMenu";
		btnAchv.NormalSpritePath = "btnAchievements";
		btnAchv.NormalColor = Color.white;
		btnAchv.Load();
		btnAchv.OnPressed += (sender, args) =>
		{
			GameCenter.ShowAchievements(null);
		};

		btnAchv = new GameObject("lb").AddComponent<KSpriteButton>();
		btnAchv.transform.parent = transform;
		btnAchv.transform.localPosition = BackButton.transform.localPosition.Translate(-BackButton.Size.x * .5f - 160f, 0f, 0f);
		btnAchv.CollectionPath = "Atlases/MainMenu/MainMenu";
		btnAchv.NormalSpritePath = "btnLeaderboards";
		btnAchv.NormalColor = Color.white;
		btnAchv.Load();
		btnAchv.OnPressed += (sender, args) =>
		{
			GameCenter.ShowLeaderboards(null);
		};

		// carrousel

		float yTop = _guiTopLevel - 50f;
		// The carousel is centred midway between yTop and yBottom, each 50 units inside the top
		// GUI level and the standard GUI bottom.
		float yBottom = GameConst.GUI_BOTTOM_STD + 50f;

		var carrousel = new GameObject("Scroll").AddComponent<CarrouselListBox>();

		var size = new Vector2(DScreen.RefSize.x * 0.8f, 0f);

		AchievementView achView = null;
		var achvCollection = GameCenter.Achievements;
		// Each view is loaded at 80% of the reference width before it goes to the carousel. The
		// last view created stays in achView and is used to size the carousel steps.
		var views = new System.Collections.Generic.List<KGUI>(achvCollection.Count);
		for (int i = 0; i < achvCollection.Count; i++)
		{
			var achv = achvCollection[i] as Achievement;
			achView = new GameObject(achv.Name).AddComponent<AchievementView>();
			achView.Load(achv, size);
			views.Add(achView);
		}

		carrousel.transform.parent = transform;
		carrousel.transform.localPosition = new Vector3(DScreen.Center.x, yBottom + (yTop - yBottom) * 0.5f, 0f);
		carrousel.Orientation = CarrouselMenu.ScrollOrientation.Vertical;
		carrousel.Style = CarrouselMenu.ScrollStyle.Round;
		// Item spacing is one view height plus 17 units, read from the last view created, so the
		// views are expected to share a height.
		carrousel.DistanceStep = achView.Size.y + 17f;
		carrousel.ScaleStep = 0.3f;
		size = DScreen.RefSize * 0.8f;
		// The collider height covers 7.9 item steps. When iPhone.IsIPhoneX is true, each step
		// grows by 10 and the collider by 80.
		size.y = carrousel.DistanceStep * 7.9f;
		if (iPhone.IsIPhoneX)
		{
			carrousel.DistanceStep += 10f;
			size.y += 80f;
		}
		carrousel.ColliderSize = size;
		carrousel.AddChilds(views.ToArray());
		carrousel.Load();

		// After Load, both side colliders are stretched to the full screen width and shortened by
		// 50. The left one is moved up 25 and the right one down 25.
		carrousel.LeftCollider.size = carrousel.RightCollider.size = new Vector2(DScreen.Size.x, carrousel.RightCollider.size.y - 50f);
		carrousel.LeftCollider.offset = carrousel.LeftCollider.offset + new Vector2(0, 25f);
		carrousel.RightCollider.offset = carrousel.RightCollider.offset - new Vector2(0, 25f);
	}
}
