/*
 * Store offer row that sells a quantity of star coins: a background, an icon, the amount, an
 * optional bonus line, a countdown text and a buy button that shows the price. Awake builds the
 * child objects, Load adds an optional corner mark and sizes the background, and UpdateView lays
 * everything out from the left edge of the offer's size. Price responses put the formatted price
 * on the button. An accepted purchase adds Quantity to the player's StarCoins and plays a coin
 * animation.
 */
using System;
using Alpha;
using Hive.InAppPurchases;
using UnityEngine;
using ContextMenu = UnityEngine.ContextMenu;

public class InAppTokensOffer : InAppOffer
{	
	protected int _quantity;
	protected int _includedBonus;
	
	protected KSlicedSprite _back;
	protected KSimpleButton _button;
	protected KSprite _icon;
	protected KSprite _mark;
	protected KText _quantityText;
	protected KText _freeText;
	protected KText _timerText;
	protected UIWaitingIndicator _indicator;

	private KSprite[] _coinsPuff;

	/// <summary>
	/// When anything subscribes, pressing the buy button only raises this event, and the reward
	/// animation is skipped on acceptance.
	/// </summary>
	public event EventHandler AcceptButtonPressed;
	
	public static InAppTokensOffer Create(string keyName, InAppProduct product, InAppProduct additionalProduct, 
		Vector2 size, string iconName, int quantity, int bonus, Color backColor, 
		InAppOfferFlags flags = InAppOfferFlags.Autoload)
	{
		var offer = new GameObject("TokensOffer").AddComponent<InAppTokensOffer>();
		offer.KeyName = keyName;
		// Quantity and bonus can be set before Load because Awake, run by AddComponent, has
		// already created their text objects.
		offer.Quantity = quantity;
		offer.IncludedBonus = bonus;
		offer.Load(product, additionalProduct, size, flags);
		// Set after Load because Load resets the background to the dialog color.
		offer.BackColor = backColor;

		offer.Icon.Load(OfferAtlas, iconName);
		GameplayHelper.CreateGemsGlow(offer.Icon);
		
		return offer;
	}

	protected override void Awake()
	{
		base.Awake();
		
		_back = new GameObject("Back").AddComponent<KSlicedSprite>();
		_back.transform.parent = transform;
		_back.transform.localPosition = Vector3.zero;
		
		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		
		_quantityText = new GameObject("Quantity").AddComponent<KText>();
		_quantityText.FontPath = "Fonts/PT_Sans-Regular";
		_quantityText.FontSize = 42;
		_quantityText.Color = Color.white;
		_quantityText.Text = string.Empty;
		_quantityText.Load();
		_quantityText.transform.parent = transform;
		
		_freeText = new GameObject("FreeText").AddComponent<KText>();
		_freeText.FontPath = "Fonts/PT_Sans-Regular";
		_freeText.FontSize = 28;
		_freeText.Color = Palette.GreenLight;
		_freeText.Text = string.Empty;
		_freeText.Load();
		_freeText.transform.parent = transform;
		
		_timerText = new GameObject("Timer").AddComponent<KText>();
		_timerText.FontPath = "Fonts/PT_Sans-Regular";
		_timerText.FontSize = 18;
		_timerText.Color = Color.white;
		_timerText.Text = string.Empty;
		_timerText.Load();
		_timerText.transform.parent = transform;
		
		_button = new GameObject("Buy").AddComponent<KSimpleButton>();
		_button.FontPath = "Fonts/PT_Sans-Regular";
		_button.FontSize = 34;
		_button.NormalColor = Palette.StoreButtonGreen;
		_button.PressedColor = Color.yellow;
		_button.TextColor = Color.black;
		_button.Text = string.Empty;
		_button.Load();
		_button.transform.parent = transform;
		// Without an external handler, a press buys when the price is known and otherwise retries
		// the price request.
		_button.OnPressed += (sender, args) => 
			{
				if (AcceptButtonPressed != null)
					AcceptButtonPressed(this, null);
				else if (HasProductInfo)
					Purchase();
				else
					RequestProductsData();
			};
	}

	public override void Load(InAppProduct product, InAppProduct additionalProduct, Vector2 size, InAppOfferFlags flags)
	{
		if ((flags & InAppOfferFlags.Best) != 0)
		{
			_mark = new GameObject("BestDealMark").AddComponent<KSprite>();
			_mark.Load(OfferAtlas, "BestDeal");
			_mark.transform.parent = transform;
		}

		if ((flags & InAppOfferFlags.Popular) != 0)
		{
			_mark = new GameObject("MostPopularMark").AddComponent<KSprite>();
			_mark.Load(OfferAtlas, "MostPopular");
			_mark.transform.parent = transform;
		}
		
		// base.Load stores _size, which the background and the layout below depend on.
		base.Load(product, additionalProduct, size, flags);

		// without size changes from here
		_back.Color = Palette.DialogBack;
		_back.Load("Atlases/Gameplay/Gameplay", "Rect");
		_back.Size = _size;
		UpdateView();
	}
	
	/// <summary>
	/// Example with width 600: the icon is at x -210 and the amount at 30. The timer is at 130 +
	/// 110 - 19 = 221, and the button at (600 - 220) / 2 - 20 = 170, near the right edge.
	/// </summary>
	protected override void UpdateView()
	{
		float halfWidth = _size.x * 0.5f;
		float x = -halfWidth;
				
		x += 90f;
		_icon.transform.localPosition = new Vector3(x, 0f, -1f);
		
		x += 150f;
		_quantityText.transform.localPosition = new Vector3(x, 17f, -4f);
				
		if (_includedBonus > 0)
		{
			_freeText.gameObject.SetActive(true);
			_freeText.transform.localPosition = new Vector3(x, -26f, -4f);
		}
		else
		{
			// Without a bonus, the amount moves from y 17 down to 6 so it sits alone.
			_freeText.gameObject.SetActive(false);
			Vector3 p = _quantityText.transform.localPosition;
			p.y = 6f;
			_quantityText.transform.localPosition = p;
		}
		
		x += 100f;
		_button.Size = new Vector2(220f, 85f);
		_button.transform.localPosition = new Vector3((Size.x - _button.Size.x) * 0.5f - 20f, 0f, -0.1f);
		
		if (OfferTime > 0)
		{
			_timerText.transform.localPosition = new Vector3(
				x + _button.Size.x * 0.5f - 19f, 
				-50f, 
				-4f);
		}
		else
		{
			// With no countdown only the depth changes; the timer keeps its last x and y.
			_timerText.transform.localPosition = new Vector3(_timerText.transform.localPosition.x, _timerText.transform.localPosition.y, -2.5f);
		}
		
		if (_mark != null)
			_mark.transform.localPosition = _button.transform.localPosition.Translate(-116f, 47f, -0.1f);
	}

	public Color BackColor
	{
		get { return _back.Color; }
		// The new color is passed through SetOpacity with the alpha of this offer's own Color.
		set { _back.Color = value.SetOpacity(Color.a); }
	}
	
	public Color ButtonColor
	{
		get { return _button.NormalColor; }
		set
		{ 
			_button.NormalColor = value;
			_button.State = _button.State;
		}
	}

	public int Quantity
	{
		get { return _quantity; }
		set 
		{
			_quantity = value;
			_quantityText.Text = _quantity.ToString();
		}
	}

	public int IncludedBonus
	{
		get { return _includedBonus; }
		set 
		{
			_includedBonus = value;
			_freeText.Text = string.Format(LangLibrary.GetText("Market.Free"), _includedBonus.ToString());
		}
	}
	
	public KSprite Icon
	{
		get { return _icon; }
	}
	
	/// <summary>
	/// The waiting indicator marks the locked state, so a repeated lock adds no second indicator.
	/// </summary>
	[ContextMenu("Lock")]
	protected override void LockInterface()
	{
		if (_indicator != null)
			return;

		_button.State = KButton.States.Disabled;
		_button.Label.gameObject.SetActive(false);

		_indicator = new GameObject("Waiting").AddComponent<UIWaitingIndicator>();
		_indicator.LayerId = this.Layer;
		_indicator.transform.parent = _button.transform;
		_indicator.transform.localPosition = new Vector3(0, 0, -1);
		_indicator.transform.localScale = new Vector3(1, 1, 1);
		_indicator.Color = new Color(0, 0, 0, 1);
	} 

	/// <summary>
	/// Unlocking an offer that isn't locked does nothing.
	/// </summary>
	[ContextMenu("Unlock")]
	protected override void UnlockInterface()
	{
		if (_indicator == null)
			return;

		_button.State = KButton.States.Normal;
		Destroy(_indicator.gameObject);
		_indicator = null;
		_button.Label.gameObject.SetActive(true);
	} 
	
	protected override void OnOfferTimer(float seconds)
	{
		// Example: 3725 seconds gives 1:02:05. Hours come from TotalHours, so 90000 seconds shows
		// 25:00:00 rather than wrapping into days.
		var timeSpan = new TimeSpan(0, 0, (int) seconds);
		_timerText.Text = 
			string.Format(_timeLeftFormat, (int) timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
		
		base.OnOfferTimer(seconds);
	}

	protected override void OnProductsDataResponse(InAppEventArgs args)
	{
		base.OnProductsDataResponse(args);
		// The button shows the store price, "Free" in cheat mode, or "N/A" after a failed request.
		_button.Text = _product.FormattedPrice;
		_button.Label.MaxWidth = 0f;
	}
	
	protected override void OnOfferResult(GameOfferResultCode result)
	{
		if (result == GameOfferResultCode.Accepted)
		{
			// Coins are added before base raises OfferResult, so listeners see the new balance.
			Player.Instance.StarCoins += Quantity;

			if (AcceptButtonPressed == null)
				AnimateReward();
		}
		
		base.OnOfferResult(result);
	}

	public void AnimateReward()
	{
		_icon.RunAction(new ActionSequence(
			new ActionEaseElasticOut(new ActionScaleTo(1.3f, 0.3f), Mathf.PI * 0.25f),
			new ActionDelay(0.2f),
			new ActionEaseBounceOut(new ActionScaleTo(1f, 0.5f))));
		
		// One coin sprite per 20 tokens, at most 30: 500 gives 25, 1000 gives 30, and under 20
		// gives none.
		int pieces = Quantity / 20;
		if (pieces > 30)
			pieces = 30;

		SoundManager.Instance.PlaySfx("Audio/SFX/ui_buy");
		// Coins fly to the gameplay coins counter, or to just above the top center of the screen
		// when no gameplay is running.
		_coinsPuff = MoneyPuff.Show(
			MoneyPuff.Types.Coins,
			pieces,
			_icon.transform.position.Translate(0f, 0f, -5f),
			Gameplay.Instance == null
				? new Vector3((DScreen.Center.x) , DScreen.MaxPoint.y + 50f, -10f)
				: Gameplay.Instance.CoinsPosition);
	}
	
	protected override void OnDestroy()
	{
		if (_coinsPuff != null)
		{
			// Coin sprites that still exist are moved back to layer 0 before this offer goes away.
			for (int i = 0; i < _coinsPuff.Length; i++)
			{
				if (_coinsPuff[i] != null)
					_coinsPuff[i].gameObject.layer = 0;
			}
		}
		
		base.OnDestroy();		
	}
}
