using System;
using Alpha;
using UnityEngine;
using UnityEngine.Analytics;
using ContextMenu = UnityEngine.ContextMenu;

public class RewardedVideoOffer : GameOffer
{	
	private KSimpleButton _button;
	private KSprite _icon1;
	private KSprite _icon2;
	private KText _txt;
	
	public static RewardedVideoOffer Create(Vector2 size)
	{
		var offer = new GameObject("RewardedVideoOffer").AddComponent<RewardedVideoOffer>();
		offer.name = "Rewarded Video";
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
		
		_icon1 = new GameObject("Icon").AddComponent<KSprite>();
		_icon1.transform.parent = transform;
		_icon1.Load(OfferAtlas, "AdIconBig");
		_icon1.Color = Palette.VungleGreen;

		_icon2 = new GameObject("Icon").AddComponent<KSprite>();
		_icon2.transform.parent = transform;
		_icon2.Load(OfferAtlas, "MoneyBigIcon");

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
		_txt.Text = "+" + Help.FormatMoney(150000);
		var halfItemWidth = _txt.Size.x * 0.5f + 80f;
		_txt.transform.localPosition = new Vector3(-10f, 0f, -0.1f);

		_icon1.transform.localPosition = new Vector3(-halfItemWidth, 0f, -0.1f);
		_icon2.transform.localPosition = new Vector3(halfItemWidth, 0f, -0.1f);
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
		if (result == GameOfferResultCode.Accepted && GameSession.Current != null)
			GameSession.Current.Money += 150000;
		
		base.OnOfferResult(result);
	}	
}
