/*
 * Offer that sells ad removal with a money bonus. It reuses the tokens offer's layout but replaces
 * the icon, texts and button color each time the view is updated. Acceptance sets the player's
 * NoAds flag, turns ads off and adds the bonus to the current game session, if there is one.
 */
using Alpha;
using Hive.InAppPurchases;
using UnityEngine;
using ContextMenu = UnityEngine.ContextMenu;

public class NoAdsOffer : InAppTokensOffer
{	
	public static NoAdsOffer Create(InAppProduct product, Vector2 size, InAppOfferFlags flags = InAppOfferFlags.None)
	{
		var offer = new GameObject("NoAdsOffer").AddComponent<NoAdsOffer>();
		offer.KeyName = "No Ads";
		// Quantity is never set here, so unless a caller sets it the base class adds 0 StarCoins
		// on acceptance.
		offer.Load(product, null, size, flags);
		return offer;
	}
	
	protected override void UpdateView()
	{
		base.UpdateView();
		_icon.Load("Atlases/Gameplay/Gameplay", "NoAds");
		_quantityText.Text = "NO ADS";

		_freeText.Text = "+" + Help.FormatMoney(GameConst.IAP_REMOVE_ADS_BONUS);
		
		_freeText.transform.localPosition =
			_quantityText.transform.localPosition.Translate(0f, -30f, 0);

		_freeText.gameObject.SetActive(true);
		
		_button.NormalColor = _button.Color = Palette.StoreButtonRed;
		
		var pos = _quantityText.transform.localPosition;
		pos.y = 25f;
		_quantityText.transform.localPosition = pos;
		
		var moneyIcon = new GameObject("MoneyIcon").AddComponent<KSprite>();
		moneyIcon.transform.parent = _freeText.transform.parent;
		moneyIcon.Layer = _freeText.Layer;
		
		pos = _freeText.transform.localPosition;
		pos.z = -0.1f;
		moneyIcon.transform.localPosition = pos;
		moneyIcon.Load("Atlases/Gameplay/Gameplay", "MoneyIcon");
		// The money icon starts where the bonus text is; the two are then pushed apart so the icon
		// sits left of the text.
		_freeText.transform.Translate(moneyIcon.Size.x * 0.5f + 5f, 0f, 0f);
		moneyIcon.transform.Translate(_freeText.Size.x * -0.5f - 5f, -3f, 0f);
	}
	
	protected override void OnOfferResult(GameOfferResultCode result)
	{
		if (result == GameOfferResultCode.Accepted)
		{
			Player.Instance.NoAds = true;
			AdHelper.DisableAds();
			
			if (GameSession.Current != null)
				GameSession.Current.Money += GameConst.IAP_REMOVE_ADS_BONUS;
		}
		
		base.OnOfferResult(result);
	}
}
