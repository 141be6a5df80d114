/*
 * Builds the main menu's front page. It has a row of icon buttons (achievements, an optional rate
 * button, statistics, options), the logo, and a skewed campaign button that starts a game. The row
 * is centred by counting its buttons first, because the rate button is left out once the
 * application has been rated. When the page enters with the effect flag set, the buttons pop in
 * one after another. If cross promotion is enabled, a coroutine later grows a promo badge at the
 * screen edge. The back key on this page quits the application.
 */
using System;
using System.Collections;
using UnityEngine;

using Alpha;

using Hive;

public class MMGeneralPage: MMPage
{
	private KSprite _logo;
	/// <summary>
	/// Kept as fields so OnEnterTransitionComplete can animate them after Awake has built them.
	/// _btnRate stays null when the rate button is not created.
	/// </summary>
	private KSpriteButton _btnAchievements, _btnRate, _btnStatistic, _btnOptions;
	private KSkewedSimpleButton _btnCampaign;
	// ================================================================================================================

	// start game
	public static void StartGame()
	{
		// Shared entry into gameplay, also called from the options page after hints are reset.
		// Music stops, the play click sounds, game state is reset, and the Gameplay scene loads
		// with a left linear transition.
		SoundManager.Instance.StopMusic();

		SoundManager.Instance.PlaySfx("Audio/SFX/ui_click_play", false);
		GameplayHelper.ResetGame(true);

		SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
	}

	public MMGeneralPage()
	{
	}
	private void Awake()
	{
		const int DEFAULT_BUTTON_COUNT = 4;

		// The rate button exists only while the app is unrated, so the row has 3 or 4 buttons.
		int btnCount = Alpha.Player.Instance.IsApplicationRated ? DEFAULT_BUTTON_COUNT - 1 : DEFAULT_BUTTON_COUNT;
		const float STEP = 120f;

		// The first x centres the row. With 4 buttons and STEP 120 it starts at Center.x − 180,
		// giving −180, −60, +60 and +180. With 3 buttons it starts at −120, giving −120, 0 and
		// +120.
		Vector3 v = new Vector3(DScreen.Center.x - (btnCount - 1) * STEP * 0.5f, _guiTopLevel - 50f, 0f);

		
		_btnAchievements = new GameObject("AchievementsButton").gameObject.AddComponent<KSpriteButton>();
		_btnAchievements.transform.parent = transform;
		_btnAchievements.transform.localPosition = v;
		_btnAchievements.CollectionPath = "Atlases/MainMenu/MainMenu";
		_btnAchievements.NormalSpritePath = "Achievements";
		_btnAchievements.NormalColor = Color.white;
		_btnAchievements.Load();
		_btnAchievements.OnPressed += (sender, e) =>
		{
			// Page handlers read _mm only when pressed. Load sets it after AddComponent has
			// already run Awake.
			_mm.SwithToPage(MainMenuPages.Achievements);
		};

		// Each created button advances v.x by STEP, so spacing stays even whether or not the rate
		// button exists.
		v.x += STEP;

		if (!Player.Instance.IsApplicationRated)
		{
			_btnRate = new GameObject("RateButton").gameObject.AddComponent<KSpriteButton>();
			_btnRate.transform.parent = transform;
			_btnRate.transform.localPosition = v;
			_btnRate.CollectionPath = "Atlases/MainMenu/MainMenu";
			_btnRate.NormalSpritePath = "Rate";
			_btnRate.NormalColor = Palette.Yellow;
			_btnRate.Load();
			_btnRate.OnPressed += (sender, e) =>
			{
				SceneController.Instance.DialogsPool.ShowDialog(RateItDialog.Show(null));
			};

			v.x += STEP;
		}
		
		
		_btnStatistic = new GameObject("StatisticButton").gameObject.AddComponent<KSpriteButton>();
		_btnStatistic.transform.parent = transform;
		_btnStatistic.transform.localPosition = v;
		_btnStatistic.CollectionPath = "Atlases/MainMenu/MainMenu";
		_btnStatistic.NormalSpritePath = "Stats";
		_btnStatistic.NormalColor = Color.white;
		_btnStatistic.Load();
		_btnStatistic.OnPressed += (sender, e) =>
		{
			_mm.SwithToPage(MainMenuPages.Statistic);
		};

		v.x += STEP;

		_btnOptions = new GameObject("OptionsButton").gameObject.AddComponent<KSpriteButton>();
		_btnOptions.transform.parent = transform;
		_btnOptions.transform.localPosition = v;
		_btnOptions.CollectionPath = "Atlases/MainMenu/MainMenu";
		_btnOptions.NormalSpritePath = "Settings";
		_btnOptions.NormalColor = Color.white;
		_btnOptions.Load();
		_btnOptions.OnPressed += (sender, e) =>
		{
			_mm.SwithToPage(MainMenuPages.Options);
		};

		
		_logo = new GameObject("Logo").AddComponent<KSprite>();
		_logo.transform.parent = transform;
		_logo.NativePosition(.55f, .5f, -0.1f);
		_logo.Load("Atlases/MainMenu/MainMenu", "Logo");

		const float CAMPAIGN_BUTTON_WIDTH = 404f;
		
		Vector2 btnCampaignSize = new Vector2(CAMPAIGN_BUTTON_WIDTH, 100f);

		v = _logo.transform.localPosition;
		// If both sprites are centred on their positions, these offsets line up the campaign
		// button's left edge with the logo's left edge; x moves by (404 − logo width) / 2. They
		// also put the button's top 80 units above the logo's bottom edge.
		v.y -= (_logo.Size.y + btnCampaignSize.y) * 0.5f - 80f;
		v.x += (-_logo.Size.x + btnCampaignSize.x) * 0.5f;
		
		_btnCampaign = new GameObject("Campaign").gameObject.AddComponent<KSkewedSimpleButton>();
		_btnCampaign.transform.parent = transform;
		_btnCampaign.transform.localPosition = v.Translate(0f, 0f, -.1f);
		_btnCampaign.Size = btnCampaignSize;
		_btnCampaign.Skew = new Vector2(0f, 0.12f);
		_btnCampaign.NormalColor = Palette.MMGreen;
		_btnCampaign.PressedColor = Palette.GreenLight;
		_btnCampaign.FontPath = "Fonts/Rodchenko";
		_btnCampaign.FontSize = 90;
		_btnCampaign.TextColor = Color.black;
		_btnCampaign.Text = LangLibrary.GetText("MainMenu.Campaign");
		_btnCampaign.Load();
		_btnCampaign.Label.transform.Translate(0f, -15f, -4f);

		_btnCampaign.OnPressed += (sender, args) =>
			{
				// Disabling the button before StartGame keeps it from being used again while the
				// scene switches.
				_btnCampaign.State = KButton.States.Disabled;
				StartGame();
			};

		AdHelper.HideBanner();

		if (GameConfigService.CrossPromoEnabled)
		{
			StartCoroutine(ShowCrossPromo());
		}
	}

	// ----------------------------------------------------------------------------------------------------------------
	protected internal override void OnEnterTransitionComplete(bool effect)
	{
		// Only an entry with effect set animates, which is the first page the controller shows.
		// Pages that slide in get false and skip this.
		if (effect)
		{
			var seq = 0.4f;
			if (_btnAchievements != null)
			{
				// Each delay is raised before use, so the icons start at 0.5, 0.6, 0.7 and 0.8 s,
				// or at 0.5, 0.6 and 0.7 s without the rate button, which may be null.
				Animations.MMBubble(_btnAchievements, seq += 0.1f);
			}

			if (_btnRate != null)
			{
				Animations.MMBubble(_btnRate, seq += 0.1f);
			}

			Animations.MMBubble(_btnStatistic, seq += 0.1f);

			Animations.MMBubble(_btnOptions, seq += 0.1f);

			// The campaign button restarts the delay and pops at 0.5 s, together with the first
			// icon.
			seq = 0.4f;
			Animations.MMBubble(_btnCampaign, seq += 0.1f, () =>
				{
					// When the campaign animation ends, the options button's collider is switched
					// off and on again.
					var coll = _btnOptions.GetComponent<BoxCollider2D>();
					coll.enabled = false;
					coll.enabled = true;
				});
		}

		// The base call re-enables scene touch, so this override keeps it.
		base.OnEnterTransitionComplete(effect);
	}

	IEnumerator ShowCrossPromo()
	{
		// Waits 2 s, then polls every 2 s while quest content is on screen, so the promo waits
		// until that content closes.
		yield return new WaitForSeconds(2f);

		while (QuestControl.Instance.ContentVisible)
		{
			yield return new WaitForSeconds(2f);
		}

		// The player flag is checked after the wait. Pressing the promo clears it, so later visits
		// to this page end the coroutine here.
		if (!Player.Instance.EnabledMyMajestyPromo)
		{
			yield break;
		}

		// The quest button's visibility is remembered so the press handler shows it again only if
		// it was hidden here.
		bool questButtonVisible = QuestControl.Instance.ButtonVisible;
		if (questButtonVisible)
		{
			QuestControl.Instance.HideButton(true);
		}

		// The badge background sits at the right screen edge and grows from zero scale over 0.5 s.
		// The button is added after that same 0.5 s.
		Vector3 v = new Vector3(DScreen.MaxPoint.x, 0f, -2f);
		var sprite = new GameObject("PromoBack").AddComponent<KSprite>();
		sprite.Load("Atlases/MainMenu/MainMenu", "PromoBack");
		sprite.transform.parent = transform;
		sprite.transform.localPosition = v;
		sprite.Scale = Vector3.zero;
		sprite.RunAction(new ActionEaseExponentialOut(new ActionScaleTo(1f, 0.5f, Axes.All)));

		yield return new WaitForSeconds(0.5f);

		var btn = new GameObject("MyMajesty").AddComponent<KSpriteButton>();

		btn.CollectionPath = "Atlases/MainMenu/MainMenu";
		btn.NormalSpritePath = "MyMajesty";
		btn.NormalColor = Color.white;
		btn.Load();

		btn.transform.parent = transform;

		btn.transform.localScale = new Vector3(0f, 0f);
		btn.transform.localPosition = v.Translate(0f, 0f, -0.1f);
		btn.RunAction(new ActionEaseElasticOut(new ActionScaleTo(1f, 0.5f, Axes.All), Mathf.PI / 4f));
		// A press turns the promo flag off and opens the URL that AppProfile returns for this
		// promo type. The button is then disabled so further presses have no effect, and both
		// sprites shrink for 0.5 s and are destroyed.
		btn.OnPressed += (sender, args) =>
			{
				Player.Instance.EnabledMyMajestyPromo = false;
				Application.OpenURL(AppProfile.Instance.GetApplicationPageUrl(AppUrlType.MyMajestyPromo, "com.ixlaria.mymajesty"));

				btn.StopAllActions();
				btn.State = KButton.States.Disabled;
				btn.RunAction(new ActionSequence(
					new ActionEaseExponentialIn(new ActionScaleTo(0f, 0.5f, Axes.All)),
					new ActionDestroy(btn.gameObject)));
				sprite.RunAction(new ActionSequence(
					new ActionEaseExponentialIn(new ActionScaleTo(0f, 0.5f, Axes.All)),
					new ActionDestroy(sprite.gameObject)));

				if (questButtonVisible)
				{
					QuestControl.Instance.ShowButton(true);
				}
			};
	}

	protected internal override void OnBackButtonPressed(MainMenuController mm)
	{
		// The back key on the front page quits the application, instead of returning to the
		// general page as the MMPage default does.
		Application.Quit();
	}

	// ================================================================================================================
}
