/*
 * Builds a purchase prompt for one of four products: a back sprite with a stack of title,
 * description, product items and buy buttons, plus a close button in the top-right corner. Show
 * creates the object and runs Load, then attaches the close handler and any open sound. Load fills
 * the shared parts, lets a switch on the product add items and set prices, then sorts the stack
 * and sizes the back to fit. The main buy button reports Positive, the second buy button
 * (OilDerrick only) reports Negative, and the close button reports Cancel, which is also the
 * default answer.
 */
using System.Collections.Generic;
using Alpha;
using UnityEngine;

public class PurchaseDialog : BaseAnimationDialog
{
    #region Enum

    public enum Product 
    {
        Money,
        Consul,
        Security,
        OilDerrick
    }

    #endregion

    #region Fields

    /// <summary>
    /// Product name
    /// </summary>
    KText _title;

    /// <summary>
    /// Description
    /// </summary>
    KText _text;

    KText _hint;

    /// <summary>
    /// Buy button
    /// </summary>
    DialogButton _buyButton;
    /// <summary>
    /// Created only for OilDerrick and null otherwise; later steps check for null before using it.
    /// </summary>
    DialogButton _secondBuyButton;

    /// <summary>
    /// Close button
    /// </summary>
    KSpriteButton _closeButton;

    # endregion

    #region Constants

    const int VERTICAL_OFFSET = 60;

    #endregion

    #region Properties

    public override Vector2 Size
    {
        // Reads the back sprite, which Load sizes after the panel is sorted.
        get { return _back.Size; }
    }

    #endregion


    #region Static methods

    public static PurchaseDialog Show(Product product, DialogHandler onClose, int multiplier = 1, bool multiplyMoney = false, string openSFX = null)
    {
        PurchaseDialog dialog = new GameObject("Message").AddComponent<PurchaseDialog>();
        dialog.Load(product, multiplier, multiplyMoney);

        if (onClose != null)
            dialog.OnCloseHandler += onClose;

        if (openSFX != null)
            dialog.openSfx = SoundManager.Instance.GetClip(openSFX);

        return dialog;
    }

    #endregion

    #region Methods

    void Load(Product product, int multiplier, bool multiplyMoney)
    {
        DefaultCloseAnswer = DialogResult.Cancel;

        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = Sort;
        _back.Color = Palette.DialogBack;
        _back.Load(ATLAS, "DialogBack");
        _back.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = LAYER;

        float w = DScreen.RefSize.x * 0.9f;

        _title = (new GameObject("Title")).AddComponent<KText>();
        _title.FontPath = "Fonts/PT_Sans-Regular";
        _title.FontSize = 48;
        _title.Color = Color.white;
        _title.Load();

        _text = (new GameObject("Text")).AddComponent<KText>();
        _text.FontPath = "Fonts/PT_Sans-Regular";
        _text.FontSize = 30;
        _text.Color = Color.white;
        _text.MaxWidth = w * 0.9f - 16;
        _text.Load();

        _buyButton = (new GameObject("BuyButton")).AddComponent<DialogButton>();
        // Subscribed before the product switch, so the main buy button closes with Positive for
        // every product.
        _buyButton.OnPressed += delegate (object sender, System.EventArgs e) { OnCloseHandler(DialogResult.Positive); };

        //Menu
        _panel = (new GameObject("Panel")).AddComponent<StackPanel>();
        _panel.SortingOrder = Sort;
        _panel.Layer = LAYER;
        _panel.transform.parent = transform;
        // The stack gap is 50, and the whole panel is shifted 10 down.
        _panel.Offset = VERTICAL_OFFSET - 10;
        _panel.transform.localPosition = new Vector3(0, -10, -0.1f);
        

        _panel.AddChild(_title);
        _targets.Add(_title, false);

        _panel.AddChild(_text);
        _targets.Add(_text, false);

        // "Buy" remains the title only if no case matches the product.
        string t = "Buy";
        switch (product)
        {
            case Product.Money:
                t = LangLibrary.GetText("IapMoney.Title");
                _text.Text = LangLibrary.GetText("IapMoney.Text");

                //Use rewarded video
                if (AdHelper.HasRewardedVideo && Player.Instance.VideoRewardContinue)
                {
                    // The free label is Market.Free with leading spaces, braces and zeros trimmed,
                    // and -1 is passed as the amount. The player's flag is cleared while the
                    // dialog is being built, whether or not the video is then watched.
                    _buyButton.Load(Help.ToFirstUpper(LangLibrary.GetText("Market.Free").TrimStart(' ', '{', '}', '0')), DialogButton.Resource.RewardedVideo, -1);
                    Player.Instance.VideoRewardContinue = false;
                }
                else
                {
                    // The star price scales with the multiplier; for example, multiplier 3 gives
                    // 150. This branch also increments the session's BuyMoneyMultiplier when the
                    // button is pressed.
                    _buyButton.Load(string.Empty, DialogButton.Resource.Stars, 50 * multiplier);
                    _buyButton.OnPressed += delegate (object sender, System.EventArgs args)
                    {
                        GameSession.Current.BuyMoneyMultiplier++;
                    };
                }

                PurchaseItem i = (new GameObject("Item")).AddComponent<PurchaseItem>();
                // The amount shown is multiplied only when multiplyMoney is set. With multiplier 3
                // and multiplyMoney false, it stays at MONEY_FOR_STARS.
                i.Load("MoneyIcon", GameConst.MONEY_FOR_STARS * (multiplyMoney ? multiplier : 1), Color.white);
                _panel.AddChild(i);
                _targets.Add(i, false);
                    break;

            case Product.Consul:
                t = LangLibrary.GetText("Consul.Title");
                _text.Text = LangLibrary.GetText("Consul.BuyText");
                // Both the price (100 stars each) and the consul count scale with the multiplier.
                _buyButton.Load(string.Empty, DialogButton.Resource.Stars, 100 * multiplier);
                i = (new GameObject("Item")).AddComponent<PurchaseItem>();
                i.Load("ConsulIcon", GameConst.CONSULS_IN_PACK * multiplier, Color.white);
                _panel.AddChild(i);
                _targets.Add(i, false);
                    break;

            case Product.Security:
                KSprite s = (new GameObject("Icon")).AddComponent<KSprite>();
                s.Load(ATLAS, "SecurityDialogIcon");
                _panel.AddChild(s);
                _targets.Add(s, false);
                t = LangLibrary.GetText("Security.Title");
                _text.Text = LangLibrary.GetText("Security.Text");
                // A fixed money price with no multiplier.
                _buyButton.Load(string.Empty, DialogButton.Resource.Money, 1000000);
                    break;

            case Product.OilDerrick:
                _hint = (new GameObject("Hint")).AddComponent<KText>();
                _hint.FontSize = 30;
                _hint.FontPath = "Fonts/PT_Sans-Regular";
                _hint.Color = Palette.GreenLight;
                // The hint has two lines: the tip, then the income line formatted with the base
                // derrick bonus.
                _hint.Text = LangLibrary.GetText("Oil.DialogTip") + '\n' + string.Format(LangLibrary.GetText("Oil.Income"), Help.FormatMoney(GameConst.BASE_DERRICKS_BONUS));
                _hint.Load();
                _targets.Add(_hint, false);
                _panel.AddChild(_hint);

                KSprite o = (new GameObject("Icon")).AddComponent<KSprite>();
                o.Load(ATLAS, "OilDerrickIcon");
                _panel.AddChild(o);
                _targets.Add(o, false);
                t = LangLibrary.GetText("Oil.DialogTitle");
                _text.Text = LangLibrary.GetText("Oil.DialogText");
                // Oil offers two ways to pay: money, which reports Positive, or 100 stars on the
                // second button, which reports Negative and carries the "Instant" label.
                _buyButton.Load(string.Empty, DialogButton.Resource.Money, 500000);
                _secondBuyButton = (new GameObject("BuyButton(ForTyrants)")).AddComponent<DialogButton>();
                _secondBuyButton.OnPressed += delegate (object sender, System.EventArgs e) { OnCloseHandler(DialogResult.Negative); };
                _secondBuyButton.Load(string.Empty, DialogButton.Resource.Stars, 100);
                _secondBuyButton.MoveContentY(-12);

                KText instant = (new GameObject("Instant")).AddComponent<KText>();
                instant.gameObject.layer = LAYER;
                instant.SortingOrder = Sort;
                instant.transform.parent = _secondBuyButton.transform;
                // The label sits 35 above the button's centre, and the button's own content was
                // moved 12 down to make room for it.
                instant.transform.localPosition = new Vector3(0, 35, - 2);
                instant.FontPath = "Fonts/PT_Sans-Regular";
                instant.FontSize = 26;
                instant.Color = Color.white;
                instant.Text = LangLibrary.GetText("Oil.Instant");
                instant.Load();
                    break;
        }

        // _title was loaded with no text, so the chosen text is set here and the label is
        // refreshed.
        _title.Text = Help.ToFirstUpper(t);
        _title.Label.Update();

        // Buy buttons are w - 96 wide; for example, w 900 gives 804.
        _buyButton.Size = new Vector2(w - 16 - 60 - 20, 115);
        _panel.AddChild(_buyButton);
        _targets.Add(_buyButton, false);

        if (_secondBuyButton != null)
        {
            _secondBuyButton.Size = new Vector2(w - 16 - 60 - 20, 115);
            _panel.AddChild(_secondBuyButton);
            _targets.Add(_secondBuyButton, false);
        }

        // Sort runs after every child is added, so the panel height used for the back is final.
        _panel.Sort();

        if (product == Product.OilDerrick)
        {
            // For OilDerrick, child 2 is the hint, because the stack holds the title, the text and
            // then the hint. It is nudged up 20, and the second button is nudged up 30.
            _panel.GetChild(2).transform.Translate(0, 20, 0);
            _secondBuyButton.transform.Translate(0, 30, 0);
        }
        
        // The back height is the panel height + 140, or + 80 for OilDerrick. For example, a panel
        // height of 600 gives 740 or 680.
        _back.Size = new Vector3(w + 16, _panel.Size.y + 20 + 120 + (product == Product.OilDerrick ? -60: 0), 0);

        // These z shifts pull the texts forward, by different amounts each.
        _title.transform.Translate(0, 0, -4);
        _text.transform.Translate(0, 0, -2);

        if (_hint != null)
            _hint.transform.Translate(0, 0, -1);

        _closeButton = (new GameObject("CloseButton")).AddComponent<KSpriteButton>();
        _closeButton.transform.parent = _back.transform;
        // The close button is placed at the back's top-right, inset 56 from the right edge and 60
        // from the top edge.
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 16 - 40, _back.Size.y * 0.5f - 20 - 40, -0.05f);
        _closeButton.gameObject.layer = LAYER;
        _closeButton.SortingOrder = Sort;
        _closeButton.CollectionPath = ATLAS;
        _closeButton.NormalSpritePath = "CloseButton";
        _closeButton.NormalColor = Palette.CloseGray;
        _closeButton.Load();
        _closeButton.OnPressed += delegate (object sender, System.EventArgs e) { OnCloseHandler(DialogResult.Cancel); };
    }

    #endregion
}
