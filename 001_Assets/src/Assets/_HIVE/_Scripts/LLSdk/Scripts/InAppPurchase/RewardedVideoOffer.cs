/*
 * Offer that pays a fixed money bonus for watching a rewarded video ad. The whole row is one
 * button carrying an ad icon, the bonus text and a money icon; pressing it either raises
 * AcceptButtonPressed or starts the video. Starting goes through OnBeforeAccepting. The video's
 * success flag becomes an Accepted or Canceled result, and on Accepted the bonus goes to the
 * current game session before the base class reports the result.
 */
using System;
using Alpha;
using UnityEngine;
using UnityEngine.Analytics;
using ContextMenu = UnityEngine.ContextMenu;

public class RewardedVideoOffer : GameOffer
{	
	private KSimpleButton _button;
	private KSprite _adIcon;
	private KSprite _moneyIcon;
	private KText _txt;
	
	public static RewardedVideoOffer Create(Vector2 size)
	{
		var offer = new GameObject("RewardedVideoOffer").AddComponent<RewardedVideoOffer>();
		offer.name = "Rewarded Video";
		// Size must be set before Load, which falls back to the default offer size only when the
		// size is zero.
		offer.Size = size;
		offer.Load();
		return offer;
	} 

	public event EventHandler AcceptButtonPressed;
	
	public override int Layer 
	{
		get { return gameObject.layer; }
		set { RuntimeTools.SetLayer(gameObject, value); }
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		_adIcon = new GameObject("Icon").AddComponent<KSprite>();
		_adIcon.transform.parent = transform;
		_adIcon.Load(OfferAtlas, "AdIconBig");
		_adIcon.Color = Palette.VungleGreen;

		_moneyIcon = new GameObject("Icon").AddComponent<KSprite>();
		_moneyIcon.transform.parent = transform;
		_moneyIcon.Load(OfferAtlas, "MoneyBigIcon");

		_txt = new GameObject("Text").AddComponent<KText>();
		_txt.FontPath = "Fonts/Rodchenko";
		_txt.FontSize = 42;
		_txt.Color = Color.black;
		_txt.Load();
		_txt.transform.parent = transform;
		
		_button = new GameObject("Back").AddComponent<KSimpleButton>();
		_button.NormalColor = Palette.MoneyGreen;
		_button.Load();
		_button.transform.parent = transform;
		_button.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		_button.OnPressed += (sender, args) => 
			{
				if (AcceptButtonPressed != null)
					AcceptButtonPressed(this, null);
				else
					ShowAd();
			};
	}
	
	public override void Load()
	{
		if (_size == Vector2.zero)
			_size = OfferDefaultSize;
		
		_button.Size = _size;
		_isLoaded = true;
		UpdateView();
	}
	
	protected override void UpdateView()
	{
		_txt.Text = "+" + Help.FormatMoney(GameConst.VUNGLE_BONUS);
		// Icons sit symmetrically around the text: a text 100 wide puts them at x -130 and 130.
		var halfItemWidth = _txt.Size.x * 0.5f + 80f;
		_txt.transform.localPosition = new Vector3(-10f, 0f, -0.1f);

		_adIcon.transform.localPosition = new Vector3(-halfItemWidth, 0f, -0.1f);
		_moneyIcon.transform.localPosition = new Vector3(halfItemWidth, 0f, -0.1f);
	} 
	
	protected override void LockInterface()
	{
		_button.State = KButton.States.Disabled;
		base.LockInterface();
	} 

	protected override void UnlockInterface()
	{
		_button.State = KButton.States.Normal;
		base.UnlockInterface();
	} 

	public override void Accept()
	{
		ShowAd();
	}
	
	private void ShowAd()
	{
		OnBeforeAccepting();

		AdHelper.ShowRewaredVideo("store_earn_money",
			result => OnOfferResult(result ? GameOfferResultCode.Accepted : GameOfferResultCode.Canceled));
	}
	
	protected override void OnOfferResult(GameOfferResultCode result)
	{
		// Without a current session no money is added, but the result is still reported as
		// Accepted.
		if (result == GameOfferResultCode.Accepted && GameSession.Current != null)
			GameSession.Current.Money += GameConst.VUNGLE_BONUS;
		
		base.OnOfferResult(result);
	}	
}
