/*
 * Builds and runs the in-game shop dialog. Load lays out a header with a close button and a
 * stacked panel of purchase offers: five coin bundles, plus a no-ads offer while ads are still
 * shown. Accepting an offer hides the list, shows a waiting control and calls the offer's Accept.
 * OnOfferResult then closes that control or shows an alert in it, and flips the offers back in.
 * Purchases are counted per offer position and sent as an analytics event when the close button is
 * pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alpha;
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using Action = System.Action;

/// <summary>Диалоговое окно, отображающее предложения магазина микроплатежей.</summary>
public class BlackMarketDialog : Dialog
{
    private StackPanel _panel;
    private KSpriteButton _closeButton;
    
    private List<GameOffer> _offers = new List<GameOffer>();
    private WaitingControl _waiting;
    
    /// <summary>
    /// Every offer row is created with this size, so Load must set it before any offer is built.
    /// </summary>
    public Vector2 _itemSize;
    
    public static BlackMarketDialog Create()
    {
        var dlg = new GameObject("BlackMarketDialog").AddComponent<BlackMarketDialog>();
        dlg.Load();
        return dlg;
    }

    /// <summary>
    /// One purchase counter per position in _offers: slots 0 to 4 follow bundles 1 to 5 in the
    /// order Load adds them, and slot 5 is the no-ads offer.
    /// </summary>
    private int[] _purchases = new int[6];
    
    /// <summary>Загрузка диалогового окна. Заполнение всеми предложениями.</summary>
    public override void Load()
    {
        base.Load();
        
        openSfx = SoundManager.Instance.GetClip("Audio/SFX/click_shop");
        
        // Параметры диалогового окна, специфичные для подкласса. 
        _size.x = DScreen.RefSize.x * 0.9f;
        
        _itemSize = new Vector2(_size.x, 155);
        
        // Панель, в которой отображаются предложения.
        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.Layer = LAYER;
        _panel.transform.parent = this.transform;
        // While the no-ads purchase is missing, the panel is shifted up by 50 units; after it the
        // panel stays at the origin.
        _panel.transform.localPosition = Alpha.Player.Instance.NoAds ? Vector3.zero : 
                new Vector3(0, 50, 0);
        _panel.Offset = 0;

        // Заголовок диалогового окна. В нём - 
        // заголовок и кнопка закрытия диалогового окна.
        KSlicedSprite header = new GameObject("Header").AddComponent<KSlicedSprite>();
        header.transform.parent = this.transform;
        header.Layer = LAYER;
        header.Load("Atlases/Gameplay/Gameplay", "Rect");
        header.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        header.Color = Palette.DialogBack;
        header.Size = new Vector2(_size.x, 80);

        // The header becomes panel child 0, which is why AddOffer places offers one position later
        // in the panel than in _offers.
        _panel.AddChild(header, -1);

        KText headerLabel = new GameObject("Caption").AddComponent<KText>();
        headerLabel.transform.parent = header.transform;
        headerLabel.transform.localPosition = new Vector3(0, 6, -4);
        headerLabel.Layer = LAYER;
        headerLabel.FontPath = "Fonts/PT_Sans-Regular";
        headerLabel.FontSize = 38;
        headerLabel.Text = LangLibrary.GetText("Market.Title");
        headerLabel.Load();

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = header.transform;
        _closeButton.gameObject.layer = LAYER;
        _closeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _closeButton.NormalSpritePath = "CloseButton";
        _closeButton.NormalColor = Palette.GrayDark;
        _closeButton.Load();

        // Right-aligns the button with a 25-unit margin; e.g. a 900-wide dialog and a 60-wide
        // button give x = (900 - 60) * 0.5 - 25 = 395.
        _closeButton.transform.localPosition = new Vector3((_size.x - _closeButton.Size.x) * 0.5f - 25, 0, -0.1f);

        _closeButton.OnPressed += (sender, e) =>
        {
            // Reports the per-offer purchase counts, with no-ads sent as a bool, before closing
            // with the default answer.
            var eventName = "black_marker";
            var purchaseAttrs = new Dictionary<string, object>{
                {"100_gems_purchase", _purchases[0]},
                {"250_gems_purchase", _purchases[1]},
                {"700_gems_purchase", _purchases[2]},
                {"3500_gems_purchase", _purchases[3]},
                {"8000_gems_purchase", _purchases[4]},
                {"no_ads_purchase", _purchases[5] > 0}
            };
            Analytics.CustomEvent(eventName, purchaseAttrs);
            OnCloseHandler(DefaultCloseAnswer);
        };

        // Сразу запрашиваем информацию о продуктах.
        InAppOffer.BeginRequestProducts();

        // Создаём и добавляем предложения в панель.
		AddOffer(CreateCoinsBundleOffer(1, InAppOfferFlags.None));
        AddOffer(CreateCoinsBundleOffer(2, InAppOfferFlags.None));
        AddOffer(CreateCoinsBundleOffer(3, InAppOfferFlags.None));
        AddOffer(CreateCoinsBundleOffer(4, InAppOfferFlags.None));
        AddOffer(CreateCoinsBundleOffer(5, InAppOfferFlags.None));

        if (!Alpha.Player.Instance.NoAds)
            AddOffer(CreateNoAdsOffer());

        // Every RequestProductsData call made while building the offers above falls between
        // BeginRequestProducts and this call.
        InAppOffer.EndRequestProducts();

        _panel.Sort();
    }

    /// <summary>
    /// Maps bundle numbers 1 to 5 to their product, resource key and tier amount and bonus
    /// constants; any other number throws OverflowException.
    /// </summary>
    private InAppTokensOffer CoinsBundleOffersFab(int bundleNumber, Color backColor, InAppOfferFlags flags)
    {
        InAppTokensOffer offer = null;
        switch (bundleNumber)
        {
            case 1:
                offer = InAppTokensOffer.Create("Coins Bundle 1", InAppProducts.Crystals1, null, _itemSize, "tokensBundle1", GameConst.IAP_TIER1, GameConst.IAP_TIER1_BONUS, backColor, flags);
                break;
            case 2:
                offer = InAppTokensOffer.Create("Coins Bundle 2", InAppProducts.Crystals2, null, _itemSize, "tokensBundle2", GameConst.IAP_TIER2, GameConst.IAP_TIER2_BONUS, backColor, flags);
                break;
            case 3:
                offer = InAppTokensOffer.Create("Coins Bundle 3", InAppProducts.Crystals3, null, _itemSize, "tokensBundle3", GameConst.IAP_TIER3, GameConst.IAP_TIER3_BONUS, backColor, flags);
                break;
            case 4:
                offer = InAppTokensOffer.Create("Coins Bundle 4", InAppProducts.Crystals4, null, _itemSize, "tokensBundle4", GameConst.IAP_TIER4, GameConst.IAP_TIER4_BONUS, backColor, flags);
                break;
            case 5:
                offer = InAppTokensOffer.Create("Coins Bundle 5", InAppProducts.Crystals5, null, _itemSize, "tokensBundle5", GameConst.IAP_TIER5, GameConst.IAP_TIER5_BONUS, backColor, flags);
                break;
            default:
                throw new System.OverflowException();
        }
        return offer;
    }

    private GameOffer CreateCoinsBundleOffer(int bundleNumber, InAppOfferFlags flags = InAppOfferFlags.None)
    {
        InAppTokensOffer offer = null;
        Color backColor = Palette.DialogBack;

        // Bundle 2 is flagged as popular and bundle 5 as best; the others keep the flags passed
        // in.
        if (bundleNumber == 2)
        {
            flags |= InAppOfferFlags.Popular;
        }
        else if (bundleNumber == 5)
        {
            flags |= InAppOfferFlags.Best;
        }

        if (offer == null)
        {
            offer = CoinsBundleOffersFab(bundleNumber, backColor, flags);
            offer.OfferResult += OnOfferResult;
        }
        // While product information is missing, a press only requests it again; the purchase
        // starts only from a press after HasProductInfo is true.
        offer.AcceptButtonPressed += (sender, args) =>
        {
            if (!offer.HasProductInfo)
                offer.RequestProductsData();
            else
                AcceptOffer(offer);
        };

        // Запрашиваем сведения о продукте после настройки кнопки принятия предложения.
        offer.RequestProductsData();

        return offer;
    }

    /// <summary>Специализация для создания предложения отображения видеоролика.</summary>
    /// <returns>Созданное предложение или <c>null</c> в случае неудачи.</returns>
    public GameOffer CreateRewardedVideoOffer()
    {
        RewardedVideoOffer offer = RewardedVideoOffer.Create(_itemSize);
        // Unlike the in-app offers, this one does not wait for product data, so a press goes
        // straight to AcceptOffer.
        offer.AcceptButtonPressed += (sender, args) =>
        {
            AcceptOffer(offer);
        };

        offer.OfferResult += (sender, result) =>
        {
            OnOfferResult(offer, result);
            // A watched video also removes the gameplay video ads button, and the offer leaves the
            // list before the panel is re-sorted.
            if (result == GameOfferResultCode.Accepted)
            {
                Gameplay.Instance.DestroyVideoAdsButton();
                RemoveOffer(offer);
                _panel.Sort();
            }
        };

        return offer;
    }

    /// <summary>Создание предложения - отключение рекламы.</summary>
    /// <param name="flags">Комбинация отображаемых информационных признаков.</param>
    /// <returns>Созданное предложение или <c>null</c> в случае неудачи.</returns>
    public GameOffer CreateNoAdsOffer(InAppOfferFlags flags = InAppOfferFlags.None)
    {
        NoAdsOffer offer = NoAdsOffer.Create(InAppProducts.NoAds, _itemSize, flags);
        // Starts collapsed to zero height, the same scale HideOffers leaves behind.
        offer.transform.localScale = new Vector3(1, 0, 1);
        offer.OfferResult += (sender, result) =>
        {
            OnOfferResult(offer, result);
            if (result == GameOfferResultCode.Accepted)
            {
                RemoveOffer(offer);
                _panel.Sort();
            }

        };

        offer.AcceptButtonPressed += (sender, args) =>
        {
            if (!offer.HasProductInfo)
                offer.RequestProductsData();
            else
                AcceptOffer(offer);
        };

        // Запрашиваем сведения о продукте после настройки кнопки принятия предложения.
        offer.RequestProductsData();

        return offer;
    }

    private void AddOffer(GameOffer offer, int index = -1)
    {
        // An out-of-range index, including the default -1, appends. Otherwise the offer goes to
        // that position in _offers and one position later in the panel, after the header; e.g.
        // index 0 puts it at panel position 1.
        if (index < 0 || index >= _offers.Count)
        {
            _offers.Add(offer);
            _panel.AddChild(offer);
        }
        else
        {
            _offers.Insert(index, offer);
            _panel.AddChild(offer, index + 1);
        }
    }

    private void RemoveOffer(GameOffer offer)
    {
        // Offers not tracked in _offers are ignored, so a second call for the same offer returns
        // here.
        if (!_offers.Remove(offer))
            return;

        _panel.RemoveChild(offer);
        GameObject.Destroy(offer.gameObject);
    }

    private void AcceptOffer(GameOffer offer)
    {
        // The control is kept in _waiting so OnOfferResult can close it or alert through it; the
        // purchase starts only after the offers are hidden and the control is shown.
        _waiting = GameplayHelper.CreateWaitingControl(this.transform);
        HideOffers(true, () =>
        {
            _waiting.Show(() =>
            {
                offer.Accept();
            });
        });
    }

    private void OnOfferResult(GameOffer sender, GameOfferResultCode result)
    {
        if (result == GameOfferResultCode.Accepted)
        {
            // Counts the purchase against the sender's position in _offers, matching the slot
            // layout of _purchases.
            for (int i = 0; i < _purchases.Length; ++i)
                if (sender == _offers[i])
                {
                    _purchases[i]++;
                    break;
                }

            // The waiting control closes first, then the offers flip back in, and only then does a
            // token offer play its reward animation.
            _waiting.Close(() =>
            {
                ShowOffers(true, () =>
                {
                    (sender as InAppTokensOffer)?.AnimateReward();
                });
            });
        }
        else if (result != GameOfferResultCode.Timeout)
        {
            _waiting.Alert(LangLibrary.GetText("IAP.TransactionCanceled"),
                    () =>
                    {
                        ShowOffers(true, null);
                    });
        }
        // _waiting is cleared in every case, so the next AcceptOffer creates a new control.
        _waiting = null;
    }

    /// <summary>Отображение всех предложений.</summary>
    /// <param name="animate">Анимировать или нет появление.</param>
    /// <param name="callback">Действие, выполняемое после отображения всех предложений.</param>
    public void ShowOffers(bool animate = true, Action callback = null)
    {
        // The open sound plays whether or not the change is animated.
        SoundManager.Instance.PlaySfx(this.openSfx, true);

        System.Int32 count = _panel.ChildsCount;

        if (animate == false)
        {
            // Отображаем без анимации (без смягчения появления).
            for (System.Int32 i = 0; i < count; i++)
            {
                _panel.GetChild(i).StopAllActions();
                _panel.GetChild(i).Scale = new Vector3(1, 1, 1);
            }

            callback?.Invoke();
            return;
        }

        // Отключаем приём касаний
        Alpha.SceneController.Instance.TouchEnabled = false;

        // Определяем действие дальнейшей обработки.
        Action action = () =>
        {
            Alpha.SceneController.Instance.TouchEnabled = true;
            callback?.Invoke();
        };

        // The header is child 0, so it flips too. Children start 0.05 s apart, e.g. 0, 0.05, 0.10
        // and 0.15 s for four children. Only the last child's completion re-enables touch and runs
        // the callback.
        for (System.Int32 i = 0; i < count; i++)
        {
            _panel.GetChild(i).StopAllActions();
            Animations.HorizontalFlipIn(_panel.GetChild(i), 0.05f * i, i == (count - 1) ? action : null);
        }
    }

    /// <summary>Скрытие всех предложений.</summary>
    /// <param name="animate">Анимировать или нет исчезновение.</param>
    /// <param name="callback">Действие, выполняемое после скрытия всех предложений.</param>
    public void HideOffers(bool animate = true, Action callback = null)
    {
        System.Int32 count = _panel.ChildsCount;

        if (animate == false)
        {
            for (System.Int32 i = 0; i < count; i++)
            {
                _panel.GetChild(i).StopAllActions();
                _panel.GetChild(i).Scale = new Vector3(1, 0, 1);
            }

            callback?.Invoke();
            return;
        }

        // Отключаем приём касаний
        Alpha.SceneController.Instance.TouchEnabled = false;

        // Определяем действие дальнейшей обработки
        Action action = () =>
        {
            Alpha.SceneController.Instance.TouchEnabled = true;
            callback?.Invoke();
        };

        // Children flip out in reverse: the last row leaves at 0 s, and the header, child 0,
        // leaves last at 0.05 * (count - 1) s and carries the completion action.
        for (System.Int32 i = 0; i < count; i++)
        {
            System.Int32 j = count - 1 - i;
            _panel.GetChild(j).StopAllActions();
            Animations.HorizontalFlipOut(_panel.GetChild(j), 0.05f * i, i == (count - 1) ? action : null);
        }
    }

    /// <summary>Анимация появления диалогового окна.</summary>
    public override void AnimateIn()
    {
        // The base appearance animation runs only after every offer has flipped in.
        ShowOffers(true, () =>
        {
            base.AnimateIn();
        });
    }

    /// <summary>Анимация исчезновения окна.</summary>
    /// <param name="afterClose">Последующее действие с окном.</param>
    public override void AnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        if (closeSfx == null)
            closeSfx = SoundManager.Instance.GetClip("Audio/SFX/window_close");

        SoundManager.Instance.PlaySfx(this.closeSfx, true);

        // The close sound plays at once, while the base close waits until every offer has flipped
        // out.
        HideOffers(true, () =>
        {
            base.AnimateOut(CloseBehavior.Destroy);
        });
    }
}
