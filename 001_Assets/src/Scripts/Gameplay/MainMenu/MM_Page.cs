/*
 * Base for the main menu pages. It holds the controller that switches pages, builds the shared
 * header and back button, and defines the hooks the controller calls when a page has slid into
 * place or the back key is pressed. Pages build their controls in Awake, before Load hands them
 * the controller, so _mm can only be used by handlers that run later.
 */
using UnityEngine;

using Alpha;

using Hive;

public abstract class MMPage: KGUI
{
	protected MainMenuController _mm;
	public KText Header;
	public KSimpleButton BackButton;

	// ================================================================================================================
	protected MMPage() {}

	// ----------------------------------------------------------------------------------------------------------------
	public virtual void Load(MainMenuController mm)
	{
		_mm = mm;
	}

	// ----------------------------------------------------------------------------------------------------------------
	protected float _guiTopLevel = DScreen.Size.y * 0.93f + DScreen.ZeroPoint.y;

	// ----------------------------------------------------------------------------------------------------------------
	protected KText CreateHeader(string text)
	{
		Header = new GameObject("Header").AddComponent<KText>();
		Header.transform.parent = transform;
		Header.NativePosition(.5f, _guiTopLevel, -4f);
		Header.FontPath = "Fonts/PT_Sans-Bold";
		Header.FontSize = 52;
		Header.Color = Color.white;

		Header.Text = text.ToUpper();
		Header.Load();

		return Header;
	}

	// ----------------------------------------------------------------------------------------------------------------
	protected KSimpleButton CreateBackButton()
	{
		BackButton = new GameObject("BackButton").AddComponent<KSimpleButton>();
		BackButton.transform.parent = transform;
		// Unlike the other controls here, this sets the world position, at the standard GUI
		// bottom.
		BackButton.transform.position = new Vector3(DScreen.Center.x, GameConst.GUI_BOTTOM_STD, 0f);
		BackButton.FontPath = "Fonts/PT_Sans-Regular";
		BackButton.FontSize = 32;
		BackButton.Text = LangLibrary.GetText("Message.Back");
		BackButton.Size = KSimpleButton.DEFAULT_SIZE;
		BackButton.NormalColor = Palette.ButtonDark;
		BackButton.TextColor = Color.white;
		BackButton.Load();

		return BackButton;
	}

	protected void UpdateBackButtonView()
	{
		// Needs CreateBackButton to have run first. It relabels the button after a language
		// change.
		BackButton.Text = LangLibrary.GetText("Message.Back");
	}

	// ----------------------------------------------------------------------------------------------------------------
	protected internal virtual void OnEnterTransitionComplete(bool effect)
	{
		// Re-enables touch, which the controller turns off while pages slide, so overrides call
		// this base.
		SceneController.Instance.TouchEnabled = true;
	}

	// ----------------------------------------------------------------------------------------------------------------
	protected internal virtual void OnBackButtonPressed(MainMenuController mm)
	{
		// By default the back key returns to the general page, which overrides this to quit.
		mm.SwithToPage(MainMenuPages.General);
	}

	protected virtual void Update()
	{
	}
	// ================================================================================================================
}
