/*
 * Modal panel that shows a spinner and a please-wait message, and can turn into an alert with a
 * message and an OK button. Load builds it collapsed and registers it for the back button. Show
 * animates it in, and Close animates it out, destroys it and then runs the callback. Alert
 * replaces the spinner and text with the message, reveals the OK button and keeps the callback
 * until the alert is closed by OK or back.
 */
using System;
using Alpha;
using UnityEngine;
using Action = System.Action;
using ContextMenu = UnityEngine.ContextMenu;

public class WaitingControl : KGUI, IBackCatcher
{	
	private KSlicedSprite _back;
	private UIWaitingIndicator _wi;
	private KSimpleButton _button;
	private KText _text;
	private Action _onAlertClosed;
	
	public override void Load()
	{
		// Registered here and freed again in Close.
		BackButtonHelper.Instance.Add(this);
		
		_back = new GameObject("Back").AddComponent<KSlicedSprite>();
		_back.transform.parent = transform;
		_back.transform.localPosition = new Vector3(0f, 0f, 0f);
		_back.Layer = this.Layer;
		_back.Load("Atlases/Gameplay/Gameplay", "DialogBack");
		_back.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
		_back.Color = Palette.DialogBack;
		_back.Size = _size;
		
		_wi = new GameObject("Waiting").AddComponent<UIWaitingIndicator>();
		_wi.transform.parent = transform;
		_wi.transform.localPosition = new Vector3(0f, -_size.y * 0.28f, -0.2f);
		_wi.LayerId = this.Layer;
		_wi.Color = Color.white;
		
		_text = new GameObject("waitingText").AddComponent<KText>();
		_text.transform.parent = transform;
		_text.transform.localPosition = new Vector3(0f, 40f, -0.1f);
		_text.Layer = Layer;
		_text.Color = Color.white;
		_text.FontPath = "Fonts/PT_Sans-Regular";
		_text.FontSize = 40;
		_text.MaxWidth = _size.x * 0.85f;
		_text.Text = LangLibrary.GetText("Market.PleaseWait");
		
		_button = new GameObject("Button").AddComponent<KSimpleButton>();
		_button.Layer = Layer;
		_button.NormalColor = _button.Color = Palette.ButtonGreen;
		_button.Size = new Vector3(_size.x - 80f, 90f, 0f);
		// The OK button starts inactive and flattened to zero height; Alert shows it.
		_button.gameObject.SetActive(false);
		_button.FontPath = "Fonts/PT_Sans-Regular";
		_button.FontSize = 40;
		_button.TextColor = Color.white;
		_button.Text = "OK";
		_button.Load();
		_button.transform.parent = transform;
		_button.transform.localPosition = new Vector3(0, -_size.y*0.5f + 90, -0.1f);
		_button.transform.localScale = new Vector3(1, 0, 1);

		transform.localScale = new Vector3(0, 1, 1);

		base.Load();
	}

	public void Alert(string message, Action callback)
	{
		_onAlertClosed = callback;

		// The spinner and waiting text are destroyed, so the control can't return to its waiting
		// state.
		Destroy(_wi.gameObject);
		Destroy(_text.gameObject);
		
		_text = new GameObject("alertText").AddComponent<KText>();
		_text.transform.parent = transform;
		_text.transform.localPosition = new Vector3(0f, 40f, -0.1f);
		_text.Layer = Layer;
		_text.Color = Color.white;
		_text.FontPath = "Fonts/PT_Sans-Regular";
		_text.FontSize = 30;
		_text.MaxWidth = _size.x * 0.85f;
		_text.Text = message;
		
		_button.gameObject.SetActive(true);

		_button.OnPressed += (s, e) =>
		{
			CloseAlert();
		};
		
		Animations.HorizontalFlipIn(_button, 0f, null, 1f);
	}
	
	private void CloseAlert()
	{
		Close(_onAlertClosed);
		_onAlertClosed = null;
	}

	public void Show(Action callback = null)
	{
		Animations.VerticalFlipIn(this, null, callback, 1f, 0.3f);
	}

	public override void Close(Action callback = null)
	{
		BackButtonHelper.Instance.Free(this);

		Action wrapperCallback = () =>
		{
			Destroy(gameObject);

			if (callback != null)
				callback();
		};

		// While the alert button is showing, it is flipped out too, and the panel's own flip-out
		// is passed 0.3 instead of null.
		if (!_button.gameObject.activeSelf)
		{
			Animations.VerticalFlipOut(this, null, null, wrapperCallback, 0.3f);
		}
		else
		{
			Animations.HorizontalFlipOut(_button, 0f, null);
			Animations.VerticalFlipOut(this, 0.3f, null, wrapperCallback, 0.3f);
		}
	}
	
	public virtual Action OnBackButtonPressed
	{
		get
		{
			// Back closes the alert as OK does; while the panel is only waiting, no back action is
			// returned.
			if (_button.gameObject.activeInHierarchy)
				return CloseAlert;
			return null;
		}
	}
}
