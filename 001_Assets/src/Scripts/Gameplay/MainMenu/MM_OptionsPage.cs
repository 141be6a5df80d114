/*
 * Builds the settings page: a header, a horizontal carousel of language flags with a selector
 * marker on the current language, audio controls, and bottom buttons for confirming, resetting
 * hints and restoring purchases. Choosing a language stores it on the player, switches the
 * localization manager and calls UpdateText to relabel the page. UpdateText therefore relies on
 * Awake having created every control it touches. The bottom buttons are stacked upward from the
 * quest button's Y. Restoring purchases shows a waiting dialog that is closed with a positive or
 * negative result when the restore callback arrives.
 */
using System;
using SmartLocalization;
using UnityEngine;

using Alpha;

using Hive;
using Hive.LLSdk;

public class MMOptionsPage: MMPage
{
	// ================================================================================================================
	private KText _title;
	private KSimpleButton _backButton;
	private CarrouselListBox _languages;
	private AudioControl _audioControl;
	private KSlicedButton _btnResetHints;
	private KSlicedButton _btnRestoreIap;
	private KSprite _selectorSprite;

	/// <summary>
	/// This is the vertical gap between stacked bottom buttons: 50 when iPhone.IsIPhoneX is true,
	/// otherwise 30. As a property, it is recomputed on every read.
	/// </summary>
	static float BUTTONS_OFFSET { get { return (iPhone.IsIPhoneX ? 50f : 30f); } }

	public MMOptionsPage()
	{
	}
	private void Awake()
	{
		// header (title + button back)

		_title = CreateHeader(LangLibrary.GetText("Settings.Title"));
		Vector2 btnSize = new Vector2(DScreen.RefSize.x * 0.65f, 115.0f);
		
		const float LANG_OFFSET = .14f;
		// The language carousel sits 14% of the screen height below the top GUI level.
		float yPos = _guiTopLevel - DScreen.Size.y * LANG_OFFSET;

		float yBottomButton = QuestControl.Instance.ButtonY;

		_backButton = CreateBackButton();
		_backButton.Size = btnSize;

		_backButton.Text = "OK";
		// The OK button takes the lowest slot, at the quest button's Y, and uses the full button
		// size.
		_backButton.transform.localPosition = new Vector3(DScreen.Center.x, yBottomButton, 0f);

		_backButton.OnPressed += (sender, e) =>
			{
				_mm.SwithToPage(MainMenuPages.General);
			};

		yBottomButton += _backButton.Size.y + BUTTONS_OFFSET;

		// Reset-hints sits one button height plus three gaps above OK. With a 30 gap and a height
		// of 115, that is Y + 205, and restore-purchases goes 145 higher, at Y + 350.
		yBottomButton += BUTTONS_OFFSET * 2f;

		// The selector starts hidden and unparented. LangButton attaches it to the button that
		// matches the saved language, and the loop below reads that parent back.
		_selectorSprite = new GameObject("CurrentLocale").AddComponent<KSprite>();
		_selectorSprite.Load("Atlases/MainMenu/MainMenu", "CurrentLocale");
		_selectorSprite.ActionsLocalMode = true;
		_selectorSprite.Visible = false;

		_languages = new GameObject("Languages").AddComponent<CarrouselListBox>();
		
		_languages.transform.parent = transform;
		_languages.transform.localPosition = new Vector3(DScreen.Center.x, yPos, 0f);
		_languages.ColliderSize = new Vector2(DScreen.Size.x - 100f, 130f);
		_languages.ScaleStep = 0f;
		_languages.ScaleToAlpha = 0f;
		_languages.DistanceStep = 110f;
		_languages.ChildsZMargin = -1f;
		_languages.ScaleStep = 0.1f;
		_languages.Load();
		// Each LangButton pairs an object and sprite name with the culture code that is saved on
		// the player and passed to LanguageManager.
		_languages.AddChilds(LangButton("pt", "pt-PT"), LangButton("es", "es-ES"), LangButton("ru", "ru-RU"), LangButton("de", "de-DE"), LangButton("en", "en-US"), LangButton("ja", "ja-JP"), LangButton("zh", "zh-CHS"));

		// Selects the carousel item that holds the selector. If no button matched the saved
		// language, nothing is selected and the selector stays hidden.
		for (int i = 0; i < _languages.Count; i++)
		{
			if (_selectorSprite.transform.parent == _languages[i].transform)
			{
				_languages.SetSelection(i);
				_languages.CorrectSelection();
				break;
			}
		}

		// Seven flags at a 110 step need 770 units. Arrows appear when the screen is narrower than
		// that; otherwise every flag fits and the carousel is made non-interactive.
		if (DScreen.Size.x < _languages.DistanceStep * _languages.Count)
		{
			var rightArrow = new GameObject("rArrow").AddComponent<KSprite>();
			rightArrow.transform.parent = transform;
			rightArrow.transform.localPosition = new Vector3(DScreen.MaxPoint.x - 20f, _languages.transform.localPosition.y, 0f);
			rightArrow.Load("Atlases/MainMenu/MainMenu", "Arrow");

			var leftArrow = new GameObject("lArrow").AddComponent<KSprite>();
			leftArrow.transform.parent = transform;
			leftArrow.transform.localPosition = new Vector3(DScreen.ZeroPoint.x + 20f, _languages.transform.localPosition.y, 0f);
			leftArrow.Load("Atlases/MainMenu/MainMenu", "Arrow");
			// The left arrow reuses the same sprite, mirrored on x.
			leftArrow.Sprite.scale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			_languages.UserInteractive = false;
		}

		// The audio controls sit 180 units below the language carousel.
		yPos -= 180f;

		_audioControl = AudioControl.Create(-1f);
		_audioControl.transform.parent = transform;
		_audioControl.transform.localPosition = new Vector3(DScreen.Center.x, yPos, -1f);
		_audioControl.Load();



		_btnResetHints = new GameObject("ResetHintsButton").AddComponent<KSlicedButton>();
		_btnResetHints.transform.parent = transform;
		_btnResetHints.transform.localPosition = new Vector3(DScreen.Center.x, yBottomButton, 0f);
		_btnResetHints.CollectionPath = "Atlases/Gameplay/Gameplay";
		_btnResetHints.NormalSpritePath = "Rect";
		_btnResetHints.FontPath = "Fonts/PT_Sans-Regular";
		_btnResetHints.FontSize = 30;
		_btnResetHints.Text = LangLibrary.GetText("Settings.ResetHints").ToLower();
		_btnResetHints.NormalColor = Color.white;
		_btnResetHints.TextColor = Palette.AlmostBlack;
		_btnResetHints.Load();
		_btnResetHints.Size = btnSize;


		_btnResetHints.OnPressed += (sender, e) =>
		{
			// Resetting hints hides the quest button, resets the tutorial and goes straight into a
			// new game through MMGeneralPage.StartGame.
			QuestControl.Instance.HideButton(true);
			Player.Instance.ResetTutorial();
			MMGeneralPage.StartGame();
		};

		yBottomButton += _btnResetHints.Size.y + BUTTONS_OFFSET;

		_btnRestoreIap = new GameObject("RestoreButton").AddComponent<KSlicedButton>();
		_btnRestoreIap.transform.parent = transform;
		_btnRestoreIap.transform.localPosition = new Vector3(DScreen.Center.x, yBottomButton, 0f);
		_btnRestoreIap.CollectionPath = "Atlases/Gameplay/Gameplay";
		_btnRestoreIap.NormalSpritePath = "Rect";
		_btnRestoreIap.FontPath = "Fonts/PT_Sans-Regular";
		_btnRestoreIap.FontSize = 30;
		_btnRestoreIap.Text = LangLibrary.GetText("IAP.RestorePurchases").ToLower();
		_btnRestoreIap.NormalColor = Palette.MoneyGreen;
		_btnRestoreIap.TextColor = Palette.AlmostBlack;
		_btnRestoreIap.Load();
		_btnRestoreIap.Size = btnSize;


		_btnRestoreIap.OnPressed += OnRestoreIapPressed;

		yBottomButton += _btnRestoreIap.Size.y + BUTTONS_OFFSET;

		// Runs once every labelled control exists, and also refreshes the back button and the
		// quest control's localization.
		UpdateText();
	}

	KSpriteButton LangButton(string locale, string language)
	{
		// Creates one flag button. On press, the selector moves under this button and animates
		// elastically to (0, 0, 0.1) at full scale, then the language is saved and the page is
		// relabelled.
		var button = new GameObject(locale).AddComponent<KSpriteButton>();
		button.CollectionPath = "Atlases/MainMenu/MainMenu";
		button.NormalSpritePath = locale;
		button.NormalColor = Color.white;
		button.Load();

		button.OnPressed += (sender, args) =>
		{
			_selectorSprite.Visible = true;
			_selectorSprite.StopAllActions();
			_selectorSprite.transform.parent = button.transform;
			_selectorSprite.RunAction(new ActionEaseElasticOut(new ActionUnion(
				new ActionPositionTo(0f, 0f, 0.1f, 0.3f),
				new ActionScaleTo(1f, 0.3f, Axes.All)
				), Mathf.PI / 4f));

			Player.Instance.Language = language;
			LanguageManager.Instance.ChangeLanguage(language);
			UpdateText();
		};

		// During setup, only the first button whose language equals the saved one receives the
		// selector, because the Visible check stops later buttons from taking it.
		if (!_selectorSprite.Visible && Player.Instance.Language == language)
		{
			_selectorSprite.transform.parent = button.transform;
			_selectorSprite.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			_selectorSprite.Visible = true;
		}

		return button;
	}

	void UpdateText()
	{
		// Texts are read again from LangLibrary after a language change. The title is upper-cased
		// to match CreateHeader.
		_title.Text = LangLibrary.GetText("Settings.Title").ToUpper();
		_btnRestoreIap.Text = LangLibrary.GetText("IAP.RestorePurchases").ToLower();
		_btnResetHints.Text = LangLibrary.GetText("Settings.ResetHints").ToLower();
		_audioControl.UpdateText();
		UpdateBackButtonView();

		QuestControl.Instance.UpdateLocalization(false);
	}


	void OnRestoreIapPressed(object sender, EventArgs e)
	{
		// The waiting dialog is shown at once and stays until the restore callback sets its
		// result.
		var dlg = WaitingDialog.Create(null);
		SceneController.Instance.DialogsPool.ShowDialogImmediate(dlg);

		// Cross promotion is suppressed by hand for the duration of the restore, and the callback
		// clears that flag on both success and failure.
		var cps = new ManualCrossPromoSuppressionStrategy(true);
		AdvertisingManager.Instance.SuppressCrossPromo(cps);

		Hive.InAppPurchases.InAppPurchases.RestorePurchases((sndr, args) =>
		{
			cps.SuppressManually = false;
			if (args.Succeeded)
			{
				// On success, NoAds is granted only if the restored products include the no-ads
				// product. Subscription status is refreshed on any success.
				if (args.FindProduct(InAppProducts.NoAds.Identifier) != null)
				{
					Player.Instance.NoAds = true;
				}
				AppDelegate.UpdateSubscriptionStatus();
				dlg.SetDialogResult(DialogResult.Positive);
			}
			else
			{
				dlg.SetDialogResult(DialogResult.Negative);
			}
		});
	}

	// ================================================================================================================
}
