/*
 * Builds and runs a subscription offer dialog: Load lays out the logo, bonus description, one to
 * three buy buttons, the legal text and the close button, then fetches store prices or, in cheat
 * mode, labels everything "Free". A buy tap goes through TryPurchase, which hides the dialog.
 * InvokePurchaseProcess then shows a waiting control and starts the store purchase or a timed
 * simulation. OnPurchaseResponse applies the rewards, reopens the dialog with a celebration and
 * closes it after a delay. _purchaseIdInProgress is the shared index into _products that ties
 * these steps together. It stays set from the tap until the waiting control has closed.
 */
using System.Collections;
using TouchScript.Gestures;
using UnityEngine;
using Hive;
using Hive.InAppPurchases;
using Hive.LLSdk;

public class SubscriptionDialog : BaseAnimationDialog
{
    private const int _descrTextSize = 33;
    private const int _termsTextSize = 18;
    private KText _title;
    private KSprite _logo;
    private StackPanel _description;
    private KSpriteButton _closeButton;
    private StackPanel _subsLink;
    private KText _terms;
    private StackPanel _policyLinks;
    /// <summary>
    /// Cross-promo suppression set up by TryPurchase for the duration of a purchase;
    /// OnPurchaseResponse turns it off and clears it.
    /// </summary>
    private ManualCrossPromoSuppressionStrategy _cps = null;
    private WaitingControl _waiting;
    /// <summary>
    /// _gems and _consul are kept past Load because they are the start points of the reward puffs,
    /// and _gems also receives the glow.
    /// </summary>
    private KSprite _gems;
    private KSprite _consul;
    /// <summary>
    /// Both flags are set by Show before Load runs. _compact only changes the layout when a trial
    /// is active.
    /// </summary>
    private bool _compact;
    private bool _fullscreen;

    private bool _freeMode;

    private bool _viewDescr;
    private bool _viewPolicy;
    private bool _viewTerms;
    private bool _analyticsSent;
    /// <summary>
    /// Overwritten from GameplayHelper.HaveActiveTrial at the start of Load, so this initial value
    /// never affects the layout.
    /// </summary>
    private bool _trialActive = true;

    /// <summary>
    /// Values double as indices into _products (0 monthly, 1 yearly, 2 weekly). Trial shares the
    /// value 2 with Weekly, so it buys the weekly product.
    /// </summary>
    enum Subscription { Monthly = 0, Yearly = 1, Weekly = 2, Trial = 2 }
    private LLInAppProduct[] _products;
    /// <summary>
    /// Display-order slots, not product indices: with a trial the order is monthly, yearly, weekly
    /// (compact fills only slot 1); without one it is weekly, monthly, yearly. Unused slots stay
    /// null.
    /// </summary>
    private SubscriptionButton[] _buyButtons;
    private SubscriptionButton _weeklyButton;
    private SubscriptionButton _monthlyButton;
    private SubscriptionButton _yearlyButton;
    /// <summary>
    /// -1 means no purchase is running; otherwise it holds the Subscription value that indexes
    /// _products.
    /// </summary>
    private int _purchaseIdInProgress = -1;
    private VipButtonAnimation _trialBlinkEffect;
    /// <summary>
    /// Read once, in the field initializer, when the component is created; it tightens panel
    /// spacing, button height and button nudges.
    /// </summary>
    private bool _shortMode = Alpha.Player.Instance.Language == "de-DE";

    /// <summary>
    /// Reported by SendAnalytics; stays "closed" unless a purchase succeeds.
    /// </summary>
    private string _result = "closed";

    public SubscriptionDialog()
    {
    }

    /// <summary>
    /// The flags are assigned before Load because Load reads them while building the layout. A null
    /// callback is simply not attached.
    /// </summary>
    public static SubscriptionDialog Show(DialogHandler callback, bool compact = false, bool fullscreen = false)
    {
        var inst = new GameObject("SubscriptionDialog").AddComponent<SubscriptionDialog>();
        inst._compact = compact;
        inst._fullscreen = fullscreen;
        inst.Load();
        if (callback != null)
        {
            inst.OnCloseHandler += callback;
        }
        return inst;
    }

    public override void Load()
    {
        // Must be read before any button is created, since it picks which buttons exist and their
        // order.
        _trialActive = GameplayHelper.HaveActiveTrial;
        _products = new LLInAppProduct[3] { InAppProducts.MonthlySubscription, InAppProducts.YearlySubscription, InAppProducts.WeeklySubscription };
        _buyButtons = new SubscriptionButton[3];
        DefaultCloseAnswer = DialogResult.Cancel;

        // Every top-level element is registered here with a flag (true for the logo and close
        // button, false for the rest).
        _targets = new System.Collections.Generic.Dictionary<Alpha.IActionTarget, bool>();

        _back = new GameObject("Back").AddComponent<KSlicedSprite>();
        _back.transform.parent = transform;
        _back.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        _back.gameObject.layer = LAYER;
        _back.SortingOrder = ORDER;
        _back.Color = Palette.VipBack;
        _back.Load("Atlases/Gameplay/Gameplay", "DialogBack");
        _back.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = ORDER;
        _panel.Layer = LAYER;
        _panel.Offset = _shortMode ? 25 : 30;
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(0.0f, 24.5f, -1f);
        _panel.Load();

        _logo = new GameObject("Star").AddComponent<KSprite>();
        _logo.Load("Atlases/Gameplay/Gameplay", "VIP");
        _panel.AddChild(_logo);
        _targets.Add(_logo, true);

        _title = new GameObject("Title").AddComponent<KText>();
        _title.FontPath = "Fonts/PT_Sans-Regular";
        _title.FontSize = 42;
        _title.Color = Palette.VipYellow;
        _title.Text = LangLibrary.GetText("Vip.Title").ToUpper();
        _title.Load();
        _panel.AddChild(_title);
        _targets.Add(_title, false);

        _description = new GameObject("Description").AddComponent<StackPanel>();
        _description.Offset = 30;
        _description.Margin = 15;
        _description.Load();
        _panel.AddChild(_description);
        _targets.Add(_description, false);

        KText descr1 = new GameObject("Description1").AddComponent<KText>();
        descr1.FontPath = "Fonts/PT_Sans-Regular";
        descr1.FontSize = _descrTextSize;
        descr1.Color = Color.white;
        descr1.Text = LangLibrary.GetText("Vip.Descr1");
        descr1.Load();
        _description.AddChild(descr1);

        StackPanel descr2 = new GameObject("Description2").AddComponent<StackPanel>();
        descr2.Offset = 15;
        descr2.Horizontal = true;
        _description.AddChild(descr2);

        KText descr21 = new GameObject("Description2.1").AddComponent<KText>();
        descr21.FontPath = "Fonts/PT_Sans-Regular";
        descr21.FontSize = _descrTextSize;
        descr21.Color = Color.white;
        descr21.Text = LangLibrary.GetText("Vip.Descr2");
        descr21.Load();
        descr2.AddChild(descr21);

        KSprite coin = new GameObject("Description2icon1").AddComponent<KSprite>();
        coin.Load("Atlases/Gameplay/Gameplay", "MoneyIcon");
        descr2.AddChild(coin);

        KText descr22 = new GameObject("Description2.2").AddComponent<KText>();
        descr22.FontPath = "Fonts/PT_Sans-Regular";
        descr22.FontSize = _descrTextSize;
        descr22.Color = Color.white;
        descr22.Text = Help.FormatMoney(GameConst.STARTING_MONEY_VIP);
        descr22.Load();
        descr2.AddChild(descr22);
        // Sorting after all children are added lays out the coin row; descr3 below follows the
        // same pattern.
        descr2.Sort();

        StackPanel descr3 = new GameObject("Description3").AddComponent<StackPanel>();
        descr3.Offset = 15;
        descr3.Horizontal = true;
        _description.AddChild(descr3, -1);

        _gems = new GameObject("Description3icon1").AddComponent<KSprite>();
        _gems.Load("Atlases/Gameplay/Gameplay", "tokensBundle1");
        descr3.AddChild(_gems);

        KText descr31 = new GameObject("Description3.1").AddComponent<KText>();
        descr31.FontPath = "Fonts/PT_Sans-Regular";
        descr31.FontSize = _descrTextSize;
        descr31.Color = Color.white;
        descr31.Text = string.Format("+{0} {1}", GameConst.COINS_VIP_BONUS, LangLibrary.GetText("Vip.And"));
        descr31.Load();
        descr3.AddChild(descr31);

        _consul = new GameObject("Description3icon2").AddComponent<KSprite>();
        _consul.Load("Atlases/Gameplay/Gameplay", "ConsulIcon");
        _consul.SetInnerScale(0.9f, 0.9f);
        descr3.AddChild(_consul);

        KText descr32 = new GameObject("Description3.2").AddComponent<KText>();
        descr32.FontPath = "Fonts/PT_Sans-Regular";
        descr32.FontSize = _descrTextSize;
        descr32.Color = Color.white;
        descr32.Text = string.Format("+{0} {1}", GameConst.CONSUL_VIP_BONUS, LangLibrary.GetText("Vip.Descr4"));
        descr32.Load();
        descr3.AddChild(descr32);
        descr3.Sort();

        // Nudges the gems icon right by 5 and the last text left by 10 after sorting, since a
        // later Sort would reset them.
        descr3.First().transform.Translate(5f, 0f, 0f);
        descr3.Last().transform.Translate(-10f, 0f, 0f);
        // Sorting here gives _description its final Size, which the highlight backing below reads.
        _description.Sort();

        KSlicedSprite descrBack = new GameObject("DescriptionBack").AddComponent<KSlicedSprite>();
        descrBack.transform.parent = _description.transform;
        // Parented to _description with a z of 0.1 so it sits behind the description rows. It is
        // sized 20 units taller than the laid-out block, e.g. 180 becomes 200.
        descrBack.transform.localPosition = new Vector3(0.0f, 0.0f, 0.1f);
        descrBack.gameObject.layer = LAYER;
        descrBack.SortingOrder = ORDER;
        descrBack.Color = Palette.VipHighlight;
        descrBack.Load("Atlases/Gameplay/Gameplay", "Rect");
        descrBack.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        descrBack.Size = new Vector2(DScreen.RefSize.x * 0.78f, _description.Size.y + 20f);

        if (_trialActive)
        {
            if (_compact)
            {
                _buyButtons[1] = _weeklyButton = CreateBuyButton(Subscription.Weekly, true);
            }
            else
            {
                _buyButtons[0] = _monthlyButton = CreateBuyButton(Subscription.Monthly);
                _buyButtons[1] = _yearlyButton = CreateBuyButton(Subscription.Yearly);
                _buyButtons[2] = _weeklyButton = CreateBuyButton(Subscription.Weekly, true);
            }
        }
        else
        {
            _buyButtons[0] = _weeklyButton = CreateBuyButton(Subscription.Weekly);
            _buyButtons[1] = _monthlyButton = CreateBuyButton(Subscription.Monthly);
            _buyButtons[2] = _yearlyButton = CreateBuyButton(Subscription.Yearly);
        }
        // Null slots come from the compact trial layout. Skipping them keeps the panel order equal
        // to the slot order.
        for (int t = 0; t < _buyButtons.Length; t++)
        {
            if (_buyButtons[t] == null)
            {
                continue;
            }
            _panel.AddChild(_buyButtons[t]);
            _targets.Add(_buyButtons[t], false);
        }

        _terms = new GameObject("Text").AddComponent<KText>();
        _terms.Text = InAppProducts.TermsAndPolicyMessage;
        _terms.FontPath = "Fonts/PT_Sans-Regular";
        _terms.FontSize = _termsTextSize;
        _terms.Color = Help.SetOpacity(Color.white, 0.5f);
        _terms.MaxWidth = DScreen.RefSize.x * 0.75f;
        _terms.Load();
        _panel.AddChild(_terms);
        _targets.Add(_terms, false);

        _subsLink = new GameObject("SubsDescr").AddComponent<StackPanel>();
        _subsLink.Offset = 10;
        _subsLink.Horizontal = true;
        _subsLink.transform.parent = _terms.transform;
        _subsLink.SortingOrder = ORDER;
        _subsLink.gameObject.layer = LAYER;

        KText subsDescr = new GameObject("DescrLink").AddComponent<KText>();
        subsDescr.FontPath = "Fonts/PT_Sans-Regular";
        subsDescr.FontSize = _termsTextSize;
        subsDescr.Color = Palette.VipYellow;
        subsDescr.Text = LangLibrary.GetText("Vip.SubDescr");
        subsDescr.Load();
        _subsLink.AddChild(subsDescr);
        // The collider takes the text's loaded Size, so the tappable area matches the link text.
        // The tap handler fires only when the gesture ends, then records the click for analytics
        // and opens the page.
        subsDescr.gameObject.AddComponent<BoxCollider2D>().size = subsDescr.Size;
        subsDescr.gameObject.AddComponent<TapGesture>().StateChanged +=
            delegate (object sender, GestureStateChangeEventArgs args)
            {
                if (args.State == Gesture.GestureState.Ended)
                {
                    _viewDescr = true;
                    Application.OpenURL(Urls.AutoRenewableSubscriptionPageUrl);
                }
            };

        subsDescr = new GameObject("ThisIs").AddComponent<KText>();
        subsDescr.FontPath = "Fonts/PT_Sans-Regular";
        subsDescr.FontSize = _termsTextSize;
        subsDescr.Color = _terms.Color;
        subsDescr.Text = LangLibrary.GetText("Vip.ThisIs");
        subsDescr.Load();
        _subsLink.AddChild(subsDescr);
        _subsLink.Sort();
        // Centres the row just above _terms: with terms 60 high and the link text 20 high, y =
        // (60+20)/2 + 7 = 47. Being a child of _terms, it moves with every later _terms
        // translation.
        _subsLink.transform.localPosition = new Vector3(0.0f, (_terms.Size.y + subsDescr.Size.y) * 0.5f + 7.0f, 0.0f);

        _policyLinks = new GameObject("TermsAndPolicy").AddComponent<StackPanel>();
        _policyLinks.Offset = 10;
        _policyLinks.Horizontal = true;
        _policyLinks.transform.parent = _terms.transform;
        _policyLinks.SortingOrder = ORDER;
        _policyLinks.gameObject.layer = LAYER;

        subsDescr = new GameObject("PolicyLink").AddComponent<KText>();
        subsDescr.FontPath = "Fonts/PT_Sans-Regular";
        subsDescr.FontSize = _termsTextSize;
        subsDescr.Color = Palette.VipYellow;
        subsDescr.Text = LangLibrary.GetText("Vip.Policy");
        subsDescr.Load();
        _policyLinks.AddChild(subsDescr);
        subsDescr.gameObject.AddComponent<BoxCollider2D>().size = subsDescr.Size;
        subsDescr.gameObject.AddComponent<TapGesture>().StateChanged +=
            delegate (object sender, GestureStateChangeEventArgs args)
            {
                if (args.State == Gesture.GestureState.Ended)
                {
                    _viewPolicy = true;
                    Application.OpenURL(Urls.PrivacyPolicyUrl);
                }
            };

        subsDescr = new GameObject("LinksAnd").AddComponent<KText>();
        subsDescr.FontPath = "Fonts/PT_Sans-Regular";
        subsDescr.FontSize = _termsTextSize;
        subsDescr.Color = _terms.Color;
        subsDescr.Text = LangLibrary.GetText("Vip.And");
        subsDescr.Load();
        _policyLinks.AddChild(subsDescr);

        subsDescr = new GameObject("TepmsLink").AddComponent<KText>();
        subsDescr.FontPath = "Fonts/PT_Sans-Regular";
        subsDescr.FontSize = _termsTextSize;
        subsDescr.Color = Palette.VipYellow;
        subsDescr.Text = LangLibrary.GetText("Vip.Terms");
        subsDescr.Load();
        _policyLinks.AddChild(subsDescr);
        subsDescr.gameObject.AddComponent<BoxCollider2D>().size = subsDescr.Size;
        subsDescr.gameObject.AddComponent<TapGesture>().StateChanged +=
            delegate (object sender, GestureStateChangeEventArgs args)
            {
                if (args.State == Gesture.GestureState.Ended)
                {
                    _viewTerms = true;
                    Application.OpenURL(Urls.TermsOfUseUrl);
                }
            };

        _policyLinks.Sort();
        // Mirrors the row above to sit below _terms. subsDescr here is the last link text, so with
        // the same sizes y = -47.
        _policyLinks.transform.localPosition = new Vector3(0.0f, (_terms.Size.y + subsDescr.Size.y) * -0.5f - 7.0f, 0.0f);

        // Lays out every panel child once. The translations below are applied afterwards because
        // another Sort would undo them.
        _panel.Sort();

        _description.transform.Translate(0f, -15f, 0f);
        // Shifts the first and last buttons by 18 in opposite directions on y (15 in short mode).
        // Either slot can be null in the compact layout.
        if (_buyButtons[0] != null)
        {
            _buyButtons[0].transform.Translate(0f, _shortMode ? -15f : -18f, 0f);
        }
        if (_buyButtons[2] != null)
        {
            _buyButtons[2].transform.Translate(0f, _shortMode ? 15f : 18f, 0f);
        }
        _terms.transform.Translate(0f, 5f, 0f);

        if (_fullscreen)
        {
            _back.Size = DScreen.Size.Translate(100f, 100f);
        }
        else
        {
            // Width grows with the extra screen width beyond the reference, e.g. RefSize.x 640 and
            // Size.x 740 give 608 + 30 = 638; height is the sorted panel height plus 90.
            _back.Size = new Vector3(DScreen.RefSize.x * 0.95f + (DScreen.Size.x - DScreen.RefSize.x) * 0.3f, _panel.Size.y + 90f, 0.0f);
        }
        // Compact trial mode has a single button in slot 1, so the backing is enlarged by 40 and
        // the panel, button and terms are re-spaced around it.
        if (_trialActive)
        {
            if (_compact)
            {

                _back.Size += new Vector2(0f, 40f);
                _panel.transform.Translate(0f, 20f, 0f);
                _buyButtons[1].transform.Translate(0f, -25f, 0f);
                _terms.transform.Translate(0f, -45f, 0f);
            }

            // The animation takes the weekly button's place in the hierarchy, then the button is
            // reparented under it at zero. The highlight therefore wraps the trial button and
            // moves with it.
            _trialBlinkEffect = GameObject.Instantiate<VipButtonAnimation>(Resources.Load<VipButtonAnimation>("Prefabs/VIP"));
            _trialBlinkEffect.transform.parent = _weeklyButton.transform.parent;
            _trialBlinkEffect.transform.localPosition = _weeklyButton.transform.localPosition;
            _trialBlinkEffect.Mask.transform.localScale = new Vector3(3.44f, 1.625f, 1f);
            _trialBlinkEffect.Start();
            _trialBlinkEffect.Layer = LAYER;
            _trialBlinkEffect.Order = ORDER;
            _trialBlinkEffect.RepeatTime = 3f;

            _weeklyButton.transform.parent = _trialBlinkEffect.transform;
            _weeklyButton.transform.localPosition = Vector3.zero;
        }

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = this.transform;
        // Placed 60 units in from the top-right corner of _back, which is why it is created only
        // after _back.Size is final.
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 60f, _back.Size.y * 0.5f - 60f, -0.1f);
        if (_fullscreen)
        {
            _closeButton.transform.Translate(-25f, -50f, 0f);
        }
        _closeButton.SortingOrder = ORDER;
        _closeButton.Layer = LAYER;
        _closeButton.NormalColor = Palette.VipHighlight;
        _closeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _closeButton.NormalSpritePath = "CloseButton";
        // Closing sends analytics first, so a plain close reports "closed" along with the
        // link-click flags.
        _closeButton.OnPressed += delegate (object sender, System.EventArgs e)
        {
            SendAnalytics();
            OnCloseHandler(DialogResult.Cancel);
        };
        _closeButton.Load();
        _targets.Add(_closeButton, true);

        GameplayHelper.CreateGemsGlow(_gems);

        // Gives the dialog root a hit area covering the whole screen, not just the backing.
        BoxCollider2D coll = this.gameObject.AddComponent<BoxCollider2D>();
        coll.size = DScreen.Size;

        // Called only after every element and target exists and the sizes are final.
        base.Load();

        openSfx = SoundManager.Instance.GetClip("Audio/SFX/push_message");

        // Cheat mode skips the store entirely: prices read "Free" and purchases are simulated.
        if (AppProfile.Instance.CheatMode)
        {
            _freeMode = true;
            UpdatePrices();
        }
        else
        {
            RequestProductsData();
        }

        // The banner stays hidden for the dialog's lifetime and returns on close only if the
        // player has not removed ads.
        AdHelper.HideBanner();
        OnClosed += delegate ()
        {
            if (!Alpha.Player.Instance.NoAds)
            {
                AdHelper.ShowBanner();
            }
        };
    }

    /// <summary>
    /// The pressed handler captures the subscription value, which later picks the product through
    /// the enum-to-index mapping. The initial text is a bare period name; UpdatePrices later
    /// replaces it with the price text.
    /// </summary>
    private SubscriptionButton CreateBuyButton(Subscription subscription, bool trial = false)
    {
        SubscriptionButton buyButton = new GameObject("BuyButton").AddComponent<SubscriptionButton>();
        switch (subscription)
        {
            default:
                buyButton.Text = "Buy";
                break;
            case Subscription.Weekly:
                buyButton.Text = LangLibrary.GetText("Vip.Weekly");
                break;
            case Subscription.Monthly:
                buyButton.Text = LangLibrary.GetText("Vip.Monthly");
                break;
            case Subscription.Yearly:
                buyButton.Text = LangLibrary.GetText("Vip.Yearly");
                break;
        }
        if (trial)
        {
            buyButton.NormalColor = Palette.VipBlue;
            buyButton.TextColor = Color.white;
            buyButton.FontPath = "Fonts/PT_Sans-Regular";
            buyButton.FontSize = 20;
        }
        else
        {
            buyButton.NormalColor = Palette.VipYellow;
            buyButton.PressedColor = Color.yellow;
            buyButton.TextColor = Palette.VipText;
            buyButton.FontPath = "Fonts/PT_Sans-Bold";
            buyButton.FontSize = 34;
        }
        buyButton.Load();
        // The size is set after Load, at 78% of the reference width and 115 high (105 in short
        // mode).
        buyButton.Size = new Vector2(DScreen.RefSize.x * 0.78f, _shortMode ? 105 : 115);
        buyButton.OnPressed += delegate (object sender, System.EventArgs args)
        {
            TryPurchase(subscription);
        };

        // Trial buttons stack a bold headline above the small label. With a label 24 high the
        // headline sits at y = 19; with a headline 40 high the label drops to -21 and the
        // indicator to -31.
        if (trial)
        {
            KText trialText = new GameObject("TrialText").AddComponent<KText>();
            trialText.FontPath = "Fonts/PT_Sans-Bold";
            trialText.FontSize = 34;
            trialText.Color = Color.white;
            trialText.Text = LangLibrary.GetText("Vip.Trial");
            trialText.Load();
            trialText.SortingOrder = ORDER;
            trialText.gameObject.layer = LAYER;
            trialText.transform.parent = buyButton.transform;
            trialText.transform.localPosition = new Vector3(0, buyButton.Label.Size.y * 0.5f + 7f, -2);

            buyButton.Label.transform.localPosition = new Vector3(0, trialText.Size.y * -0.5f - 1f, -2);
            buyButton.IndicatorOffset = buyButton.Label.transform.localPosition.Translate(0, -10f, 0);
        }

        return buyButton;
    }

    /// <summary>
    /// Free mode writes "Free" into every existing button. Otherwise a button gets a price only if
    /// its product's State is Available, so unavailable products keep their current text.
    /// </summary>
    private void UpdatePrices()
    {
        if (_freeMode)
        {
            if (_monthlyButton != null)
            {
                _monthlyButton.Text = string.Format("{0} {1}", LangLibrary.GetText("Vip.Monthly"), "Free");
            }
            if (_yearlyButton != null)
            {
                _yearlyButton.Text = string.Format("{0} {1}", LangLibrary.GetText("Vip.Yearly"), "Free");
            }
            if (_weeklyButton != null)
            {
                if (_trialActive)
                {
                    // "Vip.WithTrial" is used as a format string with the price in {0}, unlike the
                    // other buttons, which append the price after the period name.
                    _weeklyButton.Text = string.Format(LangLibrary.GetText("Vip.WithTrial"), "Free");
                }
                else
                {
                    _weeklyButton.Text = string.Format("{0} {1}", LangLibrary.GetText("Vip.Weekly"), "Free");
                }
            }
        }
        else
        {
            // Product indices follow the enum: 2 weekly, 0 monthly, 1 yearly, regardless of which
            // slot the button occupies.
            if (_weeklyButton != null && _products[2].State == InAppProductState.Available)
            {
                if (_trialActive)
                {
                    _weeklyButton.Text = string.Format(LangLibrary.GetText("Vip.WithTrial"), _products[2].FormattedPrice);
                }
                else
                {
                    _weeklyButton.Text = string.Format("{0} {1}", LangLibrary.GetText("Vip.Weekly"), _products[2].FormattedPrice);
                }
            }
            if (_monthlyButton != null && _products[0].State == InAppProductState.Available)
            {
                _monthlyButton.Text = string.Format("{0} {1}", LangLibrary.GetText("Vip.Monthly"), _products[0].FormattedPrice);
            }
            if (_yearlyButton != null && _products[1].State == InAppProductState.Available)
            {
                _yearlyButton.Text = string.Format("{0} {1}", LangLibrary.GetText("Vip.Yearly"), _products[1].FormattedPrice);
            }
        }
    }

    /// <summary>
    /// The buttons stay locked until the store answers. If the request fails, they unlock but keep
    /// their price-less text.
    /// </summary>
    private void RequestProductsData()
    {
        LockButtons();
        InAppPurchases.RequestProductsData(_products, (sender, args) =>
        {
            UnlockButtons();
            if (args.Succeeded)
            {
                UpdatePrices();
            }
        });
    }

    private void LockButtons()
    {
        for (int i = 0; i < _buyButtons.Length; ++i)
        {
            if (_buyButtons[i] == null)
            {
                continue;
            }
            _buyButtons[i].LockInterface();
        }
    }

    private void UnlockButtons()
    {
        for (int i = 0; i < _buyButtons.Length; ++i)
        {
            if (_buyButtons[i] == null)
            {
                continue;
            }
            _buyButtons[i].UnlockInterface();
        }
    }

    /// <summary>
    /// Rejects a second tap while a purchase is running. _purchaseIdInProgress is reset only in the
    /// waiting control's close callback.
    /// </summary>
    private void TryPurchase(Subscription subscription)
    {
        if (_purchaseIdInProgress >= 0)
        {
            Debug.LogError("Buying subscription when another purchase is not finished is not allowed!");
            return;
        }
        _purchaseIdInProgress = (int)subscription;

        // A product still in the Requestable state cannot be bought yet. The id is cleared and
        // prices are re-fetched, so the player must tap again.
        if (!_freeMode && _products[_purchaseIdInProgress].State == InAppProductState.Requestable)
        {
            _purchaseIdInProgress = -1;
            RequestProductsData();
            return;
        }
        _cps = new ManualCrossPromoSuppressionStrategy(true);
        AdvertisingManager.Instance.SuppressCrossPromo(_cps);

        // The waiting control lives under the dialogs camera rather than under this dialog, so it
        // stays visible while the dialog is hidden.
        _waiting = GameplayHelper.CreateWaitingControl(Alpha.SceneController.Instance.DialogsPool.Camera.transform);

        // The purchase starts only once the hide animation has finished.
        OnHided += InvokePurchaseProcess;
        AnimateOut(CloseBehavior.Hide);
    }

    /// <summary>
    /// Unsubscribes itself first, so a later hide of this dialog does not start another purchase.
    /// </summary>
    private void InvokePurchaseProcess()
    {
        OnHided -= InvokePurchaseProcess;
        // The waiting control is a child of this camera's object, and Unity does not show children
        // of an inactive object.
        Alpha.SceneController.Instance.DialogsPool.Camera.gameObject.SetActive(true);
        _waiting.Show(delegate ()
        {
            if (_freeMode)
            {
                // Runs on HiveFoundation's coroutine host because this dialog's object is
                // reactivated only later, and Unity cannot run coroutines on an inactive object.
                HiveFoundation.Instance.StartCoroutine(FreeSimulation());
            }
            else
            {
                InAppPurchases.PurchaseProduct(_products[_purchaseIdInProgress], InAppProducts.GetPayload(), OnPurchaseResponse);
            }
        });
    }

    /// <summary>
    /// Runs for both real and simulated purchases. It still relies on _purchaseIdInProgress, which
    /// is cleared only at the very end, inside the waiting control's close callback.
    /// </summary>
    protected virtual void OnPurchaseResponse(object sender, InAppEventArgs args)
    {
        if (_cps != null)
        {
            _cps.SuppressManually = false;
            _cps = null;
        }

        if (args.Succeeded)
        {
            Alpha.Player.Instance.LastVipReward = Alpha.Player.Instance.SafeUtcNow;
            AppDelegate.UpdateSubscriptionStatus();
            AppDelegate.ApplySubscriptionRewards();
            Alpha.Player.Instance.SaveToFile();
            if (GameSession.Current != null)
            {
                // Tops the running session up to the VIP starting amount, e.g. 1500 - 1000 adds
                // 500.
                GameSession.Current.Money += GameConst.STARTING_MONEY_VIP - GameConst.STARTING_MONEY;
            }
            if (!_freeMode)
            {
                AnalyticsHelper.OnPurchase(_products[_purchaseIdInProgress], args);
            }
            // Compact is checked first, so any weekly purchase from a compact dialog reports
            // "trial_compact".
            if (_products[_purchaseIdInProgress] == InAppProducts.WeeklySubscription)
            {
                if (_compact)
                {
                    _result = "trial_compact";
                }
                else if (_trialActive)
                {
                    _result = "trial_full";
                }
                else
                {
                    _result = "weekly";
                }
            }
            else if (_products[_purchaseIdInProgress] == InAppProducts.MonthlySubscription)
            {
                _result = "monthly";
            }
            else if (_products[_purchaseIdInProgress] == InAppProducts.YearlySubscription)
            {
                _result = "yearly";
            }
            // Sent here so the success result is recorded. The once-only flag then stops the close
            // button from sending it again.
            SendAnalytics();

            // Registered before AnimateIn runs in the waiting control's close callback, so the
            // celebration plays when the dialog reopens after a success.
            OnOpened += delegate ()
            {
                Alpha.SceneController.Instance.TouchEnabled = false;
                Confetti confetti = GameplayHelper.ExplodeConfetti(1.6f);
                confetti.gameObject.layer = LAYER;
                ShurikenMesh flash = GameplayHelper.ScreenFlash(Palette.VipYellow);
                flash.gameObject.layer = LAYER;

                // Without a Gameplay instance, the puffs fly to fallback points just beyond the
                // screen edges instead of to the HUD.
                Vector3 dest = (Gameplay.Instance == null) ? new Vector3(DScreen.Center.x, DScreen.ZeroPoint.y - 50f, -10f) : Gameplay.Instance.ConsulButton.transform.position;
                MoneyPuff.Show(MoneyPuff.Types.Advices, GameConst.CONSUL_VIP_BONUS, _consul.transform.position.Translate(0f, 0f, -5f), dest, 0f, null, 8, 1);
                dest = (Gameplay.Instance == null) ? new Vector3(DScreen.Center.x, DScreen.MaxPoint.y + 50f, -10f) : Gameplay.Instance.CoinsPosition;
                // Integer division: a bonus of 25 passes 2.
                MoneyPuff.Show(MoneyPuff.Types.Coins, GameConst.COINS_VIP_BONUS / 10, _gems.transform.position.Translate(0f, 0f, -5f), dest, 0f, null, 8, 1);

                // The confetti and flash were moved onto the dialog layer; they go back to layer 0
                // on close if they still exist.
                OnClosed += delegate ()
                {
                    if (confetti != null)
                    {
                        confetti.gameObject.layer = 0;
                    }
                    if (flash != null)
                    {
                        flash.gameObject.layer = 0;
                    }
                };

                SoundManager.Instance.PlaySfx("Audio/SFX/event_war_won", false);
                // Closes with a positive result 2 seconds later on the shared coroutine host.
                HiveFoundation.Instance.StartCoroutine(DelayedClose(2f, DialogResult.Positive));
            };
        }
        // Runs for success and failure alike. It brings the dialog back and only then frees
        // _purchaseIdInProgress for another attempt.
        _waiting.Close(delegate ()
        {
            gameObject.SetActive(true);
            AnimateIn();
            _purchaseIdInProgress = -1;
        });
    }

    /// <summary>
    /// Sends at most once per dialog instance, whether triggered by the close button or by a
    /// successful purchase.
    /// </summary>
    private void SendAnalytics()
    {
        if (_analyticsSent)
        {
            return;
        }
        UnityEngine.Analytics.Analytics.CustomEvent("vip_screen_is_used", new System.Collections.Generic.Dictionary<string, object> {
                    { "session_sumber", Alpha.Player.Instance.TotalSessions },
                    { "result", _result },
                    { "autorenewable_clicked", _viewDescr },
                    { "privacy_policy_clicked", _viewPolicy },
                    { "terms_of_use_clicked", _viewTerms }
                });
        _analyticsSent = true;
    }

    /// <summary>
    /// Reports res through OnCloseHandler after waiting delay seconds.
    /// </summary>
    private IEnumerator DelayedClose(float delay, DialogResult res)
    {
        yield return new WaitForSeconds(delay);
        OnCloseHandler(res);
    }

    /// <summary>
    /// Stands in for the store in cheat mode: after 2 seconds it reports an OK result through the
    /// same response path, with _freeMode skipping purchase analytics.
    /// </summary>
    private IEnumerator FreeSimulation()
    {
        yield return new WaitForSeconds(2f);
        this.OnPurchaseResponse(this, new InAppEventArgs(InAppResultCodes.OK, null));
    }
}
