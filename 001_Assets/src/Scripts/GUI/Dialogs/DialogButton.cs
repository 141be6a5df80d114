/*
 * Button for dialogs that can charge a cost before acting: Load styles it by resource type and,
 * for money or stars, adds an icon and an optional cost counter as child objects. UpdateCost lays
 * out the label, icon and counter and widens the button past its minimum when the content needs
 * it. InvokePress runs the resource check first. It takes the cost when the player can pay, opens
 * a purchase dialog when they cannot, or puts the press off until a rewarded video succeeds.
 * Sorting order, layer and alpha set on the button are copied to the child icon and counter.
 */
using UnityEngine;
using System;

using Alpha;

public class DialogButton : KSlicedButton
{
    /// <summary>
    /// Minimum button size; UpdateCost only ever grows the width beyond it.
    /// </summary>
    public static readonly Vector2 SIZE = new Vector2(350, 76);
    public static readonly Vector2 BIG_SIZE = new Vector2(400, 100);
    public static readonly Vector2 SMALL_SIZE = new Vector2(228, 100);

    public string AnalyticsKey { get; set; }

    public enum Resource
    {
        None,
        Money,
        Stars,
        RewardedVideo
    }

    private Resource _currentResource;

    private KSprite _icon;
    private KText _count;

    private int _cost;

    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            // Children created in Load keep the same sorting order as the button; before Load they
            // are null and skipped.
            base.SortingOrder = value;

            if (_icon != null)
            {
                _icon.SortingOrder = value;
            }

            if (_count != null)
            {
                _count.SortingOrder = value;
            }
        }
    }

    public override int Layer
    {
        get
        {
            return base.Layer;
        }
        set
        {
            base.Layer = value;

            if (_icon != null)
            {
                _icon.gameObject.layer = value;
            }

            if (_count != null)
            {
                _count.gameObject.layer = value;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _isLoaded = true;
    }

    public override void Load()
    {
        // Only the parameterised Load can set this button up, so the base overload is blocked.
        throw new NotSupportedException("Loading DialogButton without parameters doesn't supported!");
    }

    public void Load(string text, Resource type = Resource.None, int count = -1, Color? color = null)
    {
        _currentResource = type;

        CollectionPath = "Atlases/Gameplay/Gameplay";

        NormalSpritePath = "Rect";

        FontPath = "Fonts/PT_Sans-Regular";
        Text = text;

        TextOffsetY = 3;
        TextColor = Palette.DarkBack;

        // An explicit color wins; otherwise the resource type picks the fill.
        if (color.HasValue)
        {
            NormalColor = color.Value;
        }
        else
        {
            if (type == Resource.Stars)
            {
                NormalColor = Palette.BuyPurple;
            }
            else if (type == Resource.Money)
            {
                NormalColor = Palette.BuyGreen;
            }
            else if (type == Resource.RewardedVideo)
            {
                NormalColor = Palette.RewardedVideo;
            }
            else
            {
                NormalColor = Palette.ButtonsGray;
            }
        }

        Color iconColor = Color.white;
        string iconSpritePath = string.Empty;

        // Only Money and Stars get an icon path, a purchase click sound and the smaller font, so
        // the icon and counter below are created for those two types alone.
        if (type == Resource.Money)
        {
            iconSpritePath = "MoneyIcon";
            ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_buy");
            FontSize = 30;
        }
        else if (type == Resource.Stars)
        {
            iconSpritePath = "CoinsIcon";
            ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_buy_star");
            FontSize = 30;
        }
        else
        {
            FontSize = 42;
        }

        // The base load runs after every style property is set and before the children are made,
        // which copy its sorting order and layer.
        base.Load();

        if (!string.IsNullOrEmpty(iconSpritePath))
        {
            if (type != Resource.RewardedVideo)
            {
                _icon = new GameObject("Icon").AddComponent<KSprite>();
                _icon.transform.parent = transform;
                _icon.SortingOrder = SortingOrder;
                _icon.gameObject.layer = Layer;
                _icon.Load("Atlases/Gameplay/Gameplay", iconSpritePath);
                _icon.Color = iconColor;
            }

            // A negative count, such as the default -1, means no counter is created; UpdateCost
            // still stores it as the cost.
            if (count >= 0)
            {
                _count = new GameObject("Counter").AddComponent<KText>();
                _count.transform.parent = transform;
                _count.SortingOrder = SortingOrder;
                _count.Layer = Layer;
                _count.FontPath = "Fonts/PT_Sans-Regular";
                _count.FontSize = 45;
                _count.Color = Color.white;
                _count.Load();
            }
        }

        UpdateCost(count);
    }

    public void UpdateCost(int cost)
    {
        _cost = cost;

        // The label and icon are reset to fixed positions before being shifted, so calling
        // UpdateCost again does not stack offsets.
        Label.transform.localPosition = new Vector3(0, TextOffsetY, -2);
        // Worked example: a label 100 wide gives 140, an icon 40 wide adds 50 and a counter 60
        // wide adds 70, for 260; that is under 350, so the final size stays SIZE. An empty label
        // adds nothing.
        float minWidth = (Label.Text == string.Empty ? 0 : (Label.Size.x + 40));

        if (_icon != null)
        {
            minWidth += _icon.Size.x + 10;
            _icon.transform.localPosition = new Vector3(0, 0, -0.1f);

            if (_count != null)
            {
                _count.Text = Help.FormatMoney(_cost);
                _count.transform.localPosition = new Vector3((_icon.Size.x - Label.Size.x) * 0.5f, 6, -4);
                minWidth += _count.Size.x + 10;
            }

            // With the same numbers the icon moves left by (100+60)/2+10 = 90 and the label right
            // by (40+60)/2+10 = 60; the counter sits at x (40-100)/2 = -30.
            _icon.transform.Translate((Label.Size.x + (_count != null ? _count.Size.x : 0)) * -0.5f - 10, 0, 0);
            Label.transform.Translate((_icon.Size.x + (_count != null ? _count.Size.x : 0)) * 0.5f + 10, 0, 0);
        }
        else if (_count != null)
        {
            _count.Text = Help.FormatMoney(_cost);
        }

        Size = minWidth > SIZE.x ? new Vector2(minWidth, SIZE.y) : SIZE;
    }

    private bool CheckResources()
    {
        switch (_currentResource)
        {
            case Resource.Stars:
                // Stars: the cost is taken only when affordable; otherwise the black market dialog
                // interrupts the current one and the press is dropped.
                bool bReturn = Player.Instance.StarCoins >= _cost;
                if (!bReturn)
                {
                    SceneController.Instance.DialogsPool.ShowDialogImmediate(BlackMarketDialog.Create());
                }
                else
                {
                    Player.Instance.StarCoins -= _cost;
                }
                return bReturn;
            case Resource.Money:
                bReturn = GameSession.Current.Money >= _cost;
                if (!bReturn)
                {
                    // The multiplier is one more than the whole millions in the shortfall, so the
                    // grant always covers it: money 300 and cost 2,500,000 give -2,499,700 /
                    // -1,000,000 = 2 by integer division, plus 1 = 3, so a Yes adds 3,000,000.
                    int multiplier = (GameSession.Current.Money - _cost) / -1000000 + 1;
                    SceneController.Instance.DialogsPool.ShowDialogImmediate(
                            Dialogs.BuyMoney(
                                    res =>
                                    {
                                        if (res == DialogResult.Yes)
                                        {
                                            GameSession.Current.Money += 1000000 * multiplier;
                                        }
                                    },
                                    multiplier,
                                    false
                            )
                    );
                }
                else
                {
                    GameSession.Current.Money -= _cost;
                    // A successful money purchase is also added to the session's spending total.
                    GameSession.Current.MoneySpend += _cost;
                }
                return bReturn;
            case Resource.RewardedVideo:
                if (AdHelper.HasRewardedVideo)
                {
                    // The press never happens right away for videos. It happens in the callback
                    // only if the video reports success, and it goes through the base InvokePress
                    // so the check is not run again.
                    AdHelper.ShowRewaredVideo(AnalyticsKey ?? string.Empty, result =>
                    {
                        if (result)
                            base.InvokePress();
                    });

                    return false;
                }

                return false;
        }

        // Resource.None has no cost check and always lets the press through.
        return true;
    }

    /// <summary>
    /// Shifts only the icon and counter; the label stays where it is.
    /// </summary>
    public void MoveContentY(float y)
    {
        if (_icon != null)
        {
            _icon.transform.Translate(0, y, 0);
        }

        if (_count != null)
        {
            _count.transform.Translate(0, y, 0);
        }
    }

    public override void InvokePress()
    {
        if (CheckResources())
        {
            base.InvokePress();
        }
    }

    public override Color Color
    {
        get
        {
            return base.Color;
        }
        set
        {
            // The icon and counter take only the alpha of the new color and keep their own RGB, so
            // fading the button fades them without tinting them.
            base.Color = value;
            if (_icon != null)
            {
                _icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
            }
            if (_count != null)
            {
                _count.Color = new Color(_count.Color.r, _count.Color.g, _count.Color.b, value.a);
            }
        }
    }
}
