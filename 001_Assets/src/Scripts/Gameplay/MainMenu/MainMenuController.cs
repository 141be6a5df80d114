/*
 * Owns the main menu. It shows a version label, creates the first page, starts the menu music if
 * none is playing, and registers to receive the back key. SwithToPage builds a new page; once a
 * page already exists, it slides the old page off and the new one in over 0.5 s with touch
 * disabled. Back presses are ignored while that slide runs. The version label fades in on the
 * options page and fades out on the others.
 */
using System;
using UnityEngine;
using Alpha;

using Hive;
using Action = System.Action;

public class MainMenuController : KGUI, IBackCatcher
{
	// ================================================================================================================
	public MainMenuController()
	{
	}

	// ----------------------------------------------------------------------------------------------------------------
	private KText _txtVersion;

	// ----------------------------------------------------------------------------------------------------------------
	private MMPage _currentPageObject;
	/// <summary>
	/// Recorded only when a slide happens. It decides which side the general page returns from.
	/// </summary>
	private MainMenuPages _currentPageId;
	/// <summary>
	/// True from the start of a slide until the new page's enter callback runs.
	/// </summary>
	private bool _inSwitchAction;

	// ================================================================================================================
	protected void Awake()
	{
		var obj = new GameObject("version");
		_txtVersion = obj.AddComponent<KText>();
		_txtVersion.transform.parent = transform;
		_txtVersion.FontPath = "Fonts/PT_Sans-Regular";
		_txtVersion.FontSize = 22;
		_txtVersion.Text = string.Format("v {0}", AppProfile.Instance.ProductVersion);
		_txtVersion.Load();

		Vector3 v = DScreen.ZeroPoint;
		// For a centred label, this puts its bottom-left corner 10 units in from the screen's
		// bottom-left corner, or 50 horizontally when iPhone.IsIPhoneX is true.
		v.x += _txtVersion.Size.x * .5f + (iPhone.IsIPhoneX ? 50f : 10f);
		v.y += _txtVersion.Size.y * .5f + 10f;
		v.z = -2f;
		_txtVersion.transform.localPosition = v;

		// On the first call there is no current page, so the general page appears in place with
		// the entry effect.
		SwithToPage(MainMenuPages.General);

		if (!SoundManager.Instance.IsMusicPlaying)
		{
			SoundManager.Instance.PlayMusic("Audio/BGM/Dictator_menu_theme_loud");
		}

		BackButtonHelper.Instance.Add(this);

		GameSession.Current.State = GameSession.States.MainMenu;
	}

	// ----------------------------------------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		// Unregisters from back handling, matching the Add in Awake.
		BackButtonHelper.Instance.Free(this);

		base.OnDestroy();
	}

	// ================================================================================================================
	public void SwithToPage(MainMenuPages page)
	{
		MMPage obj = null;
		Vector3 pos = Vector3.zero;

		switch (page)
		{
			case MainMenuPages.General:
				obj = new GameObject("MenuPage").AddComponent<MMGeneralPage>();
				// pos is where the new page starts, and the old page moves by −pos, so both slide
				// in the same direction.
				pos = new Vector3(0f, 0f, -1f);

				// The general page enters from the side opposite the subpage's entry. After
				// Options, which entered from +x, it starts at −x and pushes Options back right.
				// After Statistic, which entered from +y, it starts at −y.
				switch (_currentPageId)
				{
					case MainMenuPages.Options: pos.x = -DScreen.Size.x; break;
					case MainMenuPages.Achievements: pos.x = DScreen.Size.x; break;
					case MainMenuPages.Statistic: pos.y = -DScreen.Size.y; break;
				}

				HideVersion();
				break;

			case MainMenuPages.Achievements:
				obj = new GameObject("MenuPage").AddComponent<MMAchievementsPage>();
				pos = new Vector3(-DScreen.Size.x, 0f, -2f);
				HideVersion();
				break;

			case MainMenuPages.Statistic:
				obj = new GameObject("MenuPage").AddComponent<MMStatisticPage>();
				pos = new Vector3(0f, DScreen.Size.y, -2f);
				HideVersion();
				break;

			case MainMenuPages.Options:
				obj = new GameObject("MenuPage").AddComponent<MMOptionsPage>();
				pos = new Vector3(DScreen.Size.x, 0f, -2f);
				ShowVersion();
				break;
		}

		// Load runs after AddComponent, so the page's Awake has already built its controls.
		obj.Load(this);

		if (_currentPageObject == null)
		{
			_currentPageObject = obj;
			_currentPageObject.transform.parent = transform;
			_currentPageObject.transform.localPosition = new Vector3(0f, 0f, pos.z);
			// Passing effect true makes the general page play its pop-in animation. Pages that
			// slide in get false.
			_currentPageObject.OnEnterTransitionComplete(true);
		}
		else
		{
			// Touch stays off until the new page's OnEnterTransitionComplete, whose base
			// re-enables it.
			SceneController.Instance.TouchEnabled = false;
			_currentPageObject.RunAction(new ActionSequence
			(
				new ActionEaseExponentialInOut(new ActionPositionBy(-pos.x, -pos.y, 0f, 0.5f)),
				new ActionDestroy(_currentPageObject.gameObject)
			));

			_inSwitchAction = true;

			_currentPageId = page;
			_currentPageObject = obj;
			_currentPageObject.transform.parent = transform;
			_currentPageObject.transform.localPosition = pos;

			_currentPageObject.RunAction(new ActionSequence
			(
				new ActionEaseExponentialInOut(new ActionPositionTo(0f, 0f, pos.z, 0.5f)),
				new ActionCallFunc(target =>
				{
					_currentPageObject.OnEnterTransitionComplete(false);
					_inSwitchAction = false;
				}
			)));
		}
	}

	// ================================================================================================================
	private void ShowVersion()
	{
		// Stopping actions first cancels a pending HideVersion, whose callback would otherwise
		// deactivate the label after it has been shown.
		_txtVersion.StopAllActions();
		_txtVersion.gameObject.SetActive(true);
		_txtVersion.RunAction(new ActionEaseExponentialIn(new ActionOpacityTo(1f, .5f)));
	}

	// ----------------------------------------------------------------------------------------------------------------
	private void HideVersion()
	{
		_txtVersion.StopAllActions();
		_txtVersion.RunAction(new ActionSequence
		(
			new ActionEaseExponentialOut(new ActionOpacityTo(0f, .5f)),
			new ActionCallFunc(f =>
				{
					_txtVersion.gameObject.SetActive(false);
				}
		)));
	}

	// ================================================================================================================
	#region IBackCatcher

	public Action OnBackButtonPressed
	{
		get
		{
			return () =>
			{
				// A new delegate is returned on each read. Presses during a slide, or before any
				// page exists, are dropped; all others go to the current page's handler.
				if (_inSwitchAction || _currentPageObject == null)
				{
					return;
				}

				_currentPageObject.OnBackButtonPressed(this);
			};
		}
	}

	#endregion

	// ================================================================================================================
}
