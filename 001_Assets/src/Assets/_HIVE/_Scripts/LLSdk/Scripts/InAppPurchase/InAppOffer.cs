/*
 * Offer backed by a store product: it fetches price data for its product and an optional
 * additional product, then buys the main product when accepted. Price requests made between
 * BeginRequestProducts and EndRequestProducts are collected so that many offers share one store
 * request. Each offer then gets its own response through OnProductsDataResponse, which unlocks it
 * and raises ProductsDataResponse. In cheat mode prices become "Free" and purchases succeed
 * without the store.
 */
using System;
using System.Collections.Generic;
using Alpha;
using Hive.InAppPurchases;
using Hive.LLSdk;
using UnityEngine;
using ContextMenu = UnityEngine.ContextMenu;

public class InAppOffer : GameOffer
{	
	protected InAppProduct _product;
	protected InAppProduct _additionalProduct;
	private bool _hasProductInfo;
	private bool _purchasingInProgress;
	private ManualCrossPromoSuppressionStrategy _cps;
	
	/// <summary>
	/// Non-null only between BeginRequestProducts and EndRequestProducts; while it is set, instance
	/// requests are queued here instead of being sent.
	/// </summary>
	private static List<InAppOffer> _batch = null;
	
	public event EventHandler<InAppEventArgs> ProductsDataResponse;

	public static InAppOffer Create(InAppProduct product, InAppProduct additionalProduct = null, InAppOfferFlags flags = InAppOfferFlags.Autoload)
	{
		var offer = new GameObject("InAppOffer").AddComponent<InAppOffer>();
		offer.Load(product, additionalProduct, Vector2.zero, flags);
		return offer;
	} 
	
	public override int Layer 
	{
		get { return gameObject.layer; }
		set { RuntimeTools.SetLayer(gameObject, value); }
	}
	
	public InAppProduct Product
	{
		get { return _product; }
	}	
	
	public InAppProduct AdditionalProduct
	{
		get { return _additionalProduct; }
	}

	public bool HasProductInfo
	{
		get { return _hasProductInfo; }

	}

	public bool PurchasingInProgress
	{
		get { return _purchasingInProgress; }
	} 
	
	public override void Load()
	{
		// Offers need a product, so only the overload that takes one is usable.
		throw new NotSupportedException();
	}

	public virtual void Load(InAppProduct product, InAppProduct additionalProduct, Vector2 size, InAppOfferFlags flags)
	{
		if (size == Vector2.zero)
			size = OfferDefaultSize;
		
		_size = size;
		_product = product;
		_additionalProduct = additionalProduct;
		
		if ((flags & InAppOfferFlags.Autoload) != 0)
			RequestProductsData();
		
		_isLoaded = true;
	}

	public static void RequestProductsData(InAppOffer[] offers)
	{
		if (IsAllForFree)
		{
			// Cheat mode makes no request; each offer is marked free at once and gets a success
			// response.
			for (int i = 0; i < offers.Length; i++)
				offers[i].SetProductAsFree();
			
			return;
		}
		
		var products = new List<InAppProduct>(offers.Length);
		
		// collect unique products from all offers 
		for (int i = 0; i < offers.Length; i++)
		{
			var offer = offers[i];
			// Each offer stays locked until its own response arrives in OnProductsDataResponse.
			offer.LockInterface();
			
			if (offer.Product != null && !products.Contains(offer.Product))
				products.Add(offer.Product);
			
			if (offer.AdditionalProduct != null && !products.Contains(offer.AdditionalProduct))
				products.Add(offer.AdditionalProduct);
		}

		// request data ...
		InAppPurchases.RequestProductsData(products.ToArray(), (sender, args) =>
			{
				for (int i = 0; i < offers.Length; i++)
				{
					bool hasInfo = false;

					// An offer counts as having data only when the whole request succeeded and its
					// main product came back Normal; the additional product isn't checked here.
					if (args.Succeeded)
						hasInfo = offers[i].Product.State == InAppProductState.Normal;

					var targetArgs = new InAppEventArgs(hasInfo ? InAppResultCodes.Success : InAppResultCodes.RequestError);
					targetArgs.Products = new[] { offers[i].Product };
					offers[i].OnProductsDataResponse(targetArgs);
				}
			});
	}	

	public static void BeginRequestProducts()
	{
		// Calling Begin again while a batch is open keeps the same batch.
		if (_batch == null)
			_batch = new List<InAppOffer>();
	}

	public static void EndRequestProducts()
	{
		if (_batch == null)
			return;
		
		// The batch is dropped before sending, so offers that request from inside this call start
		// a separate, direct request.
		InAppOffer[] offers = _batch.ToArray();
		_batch.Clear();
		_batch = null;
		RequestProductsData(offers);
	}

	public void RequestProductsData()
	{
		if (_batch != null)
		{
			_batch.Add(this);
			return;
		}
		
		RequestProductsData(new[] { this });
	}	
	
	private void SetProductAsFree()
	{
		_hasProductInfo = true;
		_product.FormattedPrice = "Free";
		
		var args = new InAppEventArgs(InAppResultCodes.Success);
		args.Products = new[] { _product };
		OnProductsDataResponse(args);
	}

	protected virtual void OnProductsDataResponse(InAppEventArgs args)
	{
		if (!args.Succeeded)
		{
			_hasProductInfo = false;
			_product.FormattedPrice = "N/A";
		}
		else
		{
			_hasProductInfo = true;
		}

		UnlockInterface();
		
		if (ProductsDataResponse != null)
			ProductsDataResponse(this, args);
	}
	
	public override void Accept()
	{
		Purchase();
	}
	
	public void Purchase()
	{
		if (IsAllForFree)
		{
			OnPurchaseResponse(this, new InAppEventArgs(InAppResultCodes.Success));
			return;
		}
		
		// Purchase start: OnBeforeAccepting turns touch off, locks the interface and pauses the
		// countdown, and cross-promotion is suppressed until the store answers.
		_purchasingInProgress = true;
		OnBeforeAccepting();
		_cps = new Hive.LLSdk.ManualCrossPromoSuppressionStrategy(true);
		AdvertisingManager.Instance.SuppressCrossPromo(_cps);

		InAppPurchases.PurchaseProduct(_product, InAppProducts.GetPayload(), OnPurchaseResponse);
	}
	
	protected virtual void OnPurchaseResponse(object sender, InAppEventArgs args)
	{
		if (_cps != null)
		{
			_cps.SuppressManually = false;
			_cps = null;
		}
		
		_purchasingInProgress = false;
		// Results run before the save, so rewards that subclasses grant in OnOfferResult, such as
		// coins, are already applied when the player is saved. Only Accepted or Canceled is
		// reported here, so the base class unlocks the interface.
		OnOfferResult(args.Succeeded ? GameOfferResultCode.Accepted : GameOfferResultCode.Canceled);

		if (args.Succeeded)
		{
			Player.Instance.SaveToFile();
			LLInAppProduct llProduct = _product as LLInAppProduct;
			if (llProduct != null)
				AnalyticsHelper.OnPurchase(llProduct, args);
		}
	}
}
