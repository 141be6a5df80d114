/*
 * Builds the game's popup dialogs. Each public factory creates its content objects, passes them to
 * PopupDialog.Show with a title, icon name, colours, header style, background, callback and sound,
 * then adjusts the returned dialog's buttons, positions and decorations and returns it. Private
 * helpers create animated sprites and smoke particles and parent them under the dialog's title
 * icon, button or back so they move with it, on GameplayHelper.HelpLayer. Some dialogs swap the
 * standard Yes handler for a MoneyPuff animation whose completion closes the dialog. Several
 * factories also change Player or session state while building, so calling one has side effects
 * even if it is never shown.
 */
using System;
using UnityEngine;
using Alpha;
using Hive;
using Hive.InAppPurchases;

public static class Dialogs
{
    //positions
    public const float BRAIN_POSITION = -100;
    /// <summary>
    /// Used only by VipReward: the gems pair moves left and the advice pair moves right by this
    /// amount, which widens the gap between the two pairs by twice this value beyond the StackPanel
    /// spacing.
    /// </summary>
    public const float COST_LABLES_OFFSET = 20;

    /// <summary>
    /// These values serve as both the GameObject name and the atlas sprite name when passed as the
    /// type argument of CreatePassionStuff, so they must match sprite names in the Gameplay atlas.
    /// </summary>
    private static class PassionStuff
    {
        public const string Heart = "PassionHeart";
        public const string Plus = "PassionPlus";
    }

    /// <summary>
    /// Builds a yes/no logout prompt with an empty title and the "Facebook" title icon. The button
    /// labels are swapped relative to their roles: the Yes button carries the "Logout.No" text and
    /// the No button carries the logout text, so callers must treat the Yes answer as staying
    /// logged in.
    /// </summary>
    public static PopupDialog LogoutDialog(DialogHandler callBack)
    {
        // The text is created and loaded before Show because Show receives it as the dialog
        // content, and MaxWidth wraps it to 80% of the reference screen width.
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("Logout.Text");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.Ask,
            text,
            String.Empty,
            "Facebook",
            Color.white,
            Color.white,
            0,
            PopupDialog.HeaderStyle.Left,
            Palette.DialogBack,
            0,
            callBack,
            null
        );

        // The Yes button is restyled and then Load is called, so the new colour, text, text colour
        // and click sound take effect on the already created button.
        result.YesButton.NormalColor = Palette.ButtonBlue;
        result.YesButton.Text = LangLibrary.GetText("Logout.No").ToUpper();
        result.YesButton.TextColor = Color.white;
        result.YesButton.ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/use_hint");
        result.YesButton.Load();

        result.NoButton.Text = LangLibrary.GetText("Settings.Logout").ToUpper();

        // Dismissing the dialog without a button press reports Positive, the same answer as the
        // Yes button, so an accidental close keeps the player logged in.
        result.DefaultCloseAnswer = DialogResult.Positive;
        return result;
    }

    /// <summary>
    /// Shows the daily VIP reward: a horizontal row with a gems icon, "+crystals", an advice icon
    /// and "+" the VIP consul bonus. Pressing OK flies MoneyPuff effects toward the counters before
    /// closing.
    /// </summary>
    public static PopupDialog VipReward(int crystals, int advices, DialogHandler callBack = null)
    {
        // The panel is horizontal, so Sort lays its children out left to right with 15 units
        // between them.
        StackPanel stackPanel = new GameObject("Content").AddComponent<StackPanel>();
        stackPanel.Offset = 15;
        stackPanel.SortingOrder = 1;
        stackPanel.gameObject.layer = GameplayHelper.HelpLayer;
        stackPanel.Horizontal = true;

        KSprite gemsIcon = new GameObject("Description3icon1").AddComponent<KSprite>();
        gemsIcon.Load("Atlases/Gameplay/Gameplay", "tokensBundle1");
        stackPanel.AddChild(gemsIcon);

        KText gemsPrice = new GameObject("Description3.1").AddComponent<KText>();
        gemsPrice.FontPath = "Fonts/PT_Sans-Regular";
        gemsPrice.FontSize = 33;
        gemsPrice.Color = Color.white;
        gemsPrice.Text = string.Format("+{0}", crystals);
        gemsPrice.Load();
        stackPanel.AddChild(gemsPrice);

        KSprite adviceIcon = new GameObject("Description3icon2").AddComponent<KSprite>();
        adviceIcon.Load("Atlases/Gameplay/Gameplay", "ConsulIcon");
        adviceIcon.SetInnerScale(0.9f, 0.9f);
        stackPanel.AddChild(adviceIcon);

        KText consulPrice = new GameObject("Description3.2").AddComponent<KText>();
        consulPrice.FontPath = "Fonts/PT_Sans-Regular";
        consulPrice.FontSize = 33;
        consulPrice.Color = Color.white;
        consulPrice.Text = string.Format("+{0}", GameConst.CONSUL_VIP_BONUS);
        consulPrice.Load();
        stackPanel.AddChild(consulPrice);

        // Sort runs while all four items are direct children so they get their row positions. Each
        // label is then reparented under its icon, which keeps its world position, so the
        // following Translate calls move each icon and its label together as one pair.
        stackPanel.Sort();
        gemsPrice.transform.parent = gemsIcon.transform;
        consulPrice.transform.parent = adviceIcon.transform;
        gemsIcon.transform.Translate(-COST_LABLES_OFFSET, 0, 0);
        adviceIcon.transform.Translate(COST_LABLES_OFFSET, 0, 0);

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.OkOnly,
            stackPanel,
            LangLibrary.GetText("Vip.Daily"),
            "VIP",
            Color.white,
            Palette.VipYellow,
            110,
            PopupDialog.HeaderStyle.Center,
            Palette.VipBack,
            0,
            callBack,
            "Audio/SFX/push_message"
        );

        result.YesButton.Text = "OK";
        // Centres the OK button horizontally and keeps its vertical and depth position, then
        // widens it to 85% of the dialog width at a height of 115.
        result.YesButton.transform.localPosition = new Vector3(0, result.YesButton.transform.localPosition.y, result.YesButton.transform.localPosition.z);
        result.YesButton.Color = result.YesButton.NormalColor = Palette.PassionBlue;
        result.YesButton.Size = new Vector2(result.Width * 0.85f, 115);

        // The standard Yes handler is turned off so pressing OK does not close the dialog at once.
        // The handler added below closes it only when the coin puff finishes.
        result.DisableStdYesHandler();
        result.YesButton.OnPressed += delegate
        {
            // The advice puff starts 5 units in front of the advice icon. It flies to the consul
            // button when a Gameplay instance exists, otherwise to a point at the horizontal
            // centre, 50 below DScreen.ZeroPoint.
            MoneyPuff.Show(MoneyPuff.Types.Advices, advices, adviceIcon.transform.position.Translate(0, 0, -5), Gameplay.Instance == null ? new Vector3(DScreen.Center.x, DScreen.ZeroPoint.y - 50f, -10f) : Gameplay.Instance.ConsulButton.transform.position, 0, null,GameplayHelper.HelpLayer);
            // The coin puff uses integer division, so 35 crystals show 3 coins and fewer than 10
            // crystals show none. It flies to the coins position in gameplay, or otherwise to 50
            // above DScreen.MaxPoint. Only this puff's completion callback closes the dialog.
            MoneyPuff.Show(MoneyPuff.Types.Coins, crystals / 10, gemsIcon.transform.position.Translate(0, 0, -5), Gameplay.Instance == null ? new Vector3(DScreen.Center.x, DScreen.MaxPoint.y + 50f, -10f) : Gameplay.Instance.CoinsPosition, 0, delegate
            {
                // Closing through OnCloseHandler with Positive gives the caller's callback the
                // answer the standard Yes handler would have given.
                result.OnCloseHandler(DialogResult.Positive);
            }, GameplayHelper.HelpLayer);
        };

        //shift
        result.Title.transform.Translate(0, 70, 0);
        // These shifts run after Show has laid out the dialog. They move the title, content and
        // button up by different amounts to make room for the large header icon.
        result.Content.transform.Translate(0, 50, 0);
        result.YesButton.transform.Translate(0, 40, 0);

        // The glow is attached to the gems icon after the icon has been moved, so it appears at
        // the icon's final position.
        GameplayHelper.CreateGemsGlow(gemsIcon);

        return result;
    }

    /// <summary>
    /// Offers the second-day advice bonus: description text above a row showing the advice icon and
    /// "+" SECOND_DAY_CONSUL, a close button, and a 24-hour countdown above the action button.
    /// </summary>
    public static PopupDialog SecondDayAdvices(DialogHandler callBack = null)
    {
        StackPanel stackPanel = new GameObject("Content").AddComponent<StackPanel>();
        stackPanel.Offset = 40;
        stackPanel.SortingOrder = 1;
        stackPanel.gameObject.layer = GameplayHelper.HelpLayer;

        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("Second.Description");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();
        stackPanel.AddChild(text);

        // The inner horizontal row is sorted before it is added to the outer vertical panel, so
        // its size is known when the outer panel stacks it under the text.
        StackPanel advicePanel = new GameObject("AdvCounter").AddComponent<StackPanel>();
        advicePanel.Offset = 15;
        advicePanel.Horizontal = true;

        KSprite adviceIcon = new GameObject("Description3icon2").AddComponent<KSprite>();
        adviceIcon.Load("Atlases/Gameplay/Gameplay", "ConsulIcon");
        adviceIcon.SetInnerScale(0.9f, 0.9f);

        KText consulPrice = new GameObject("Description3.2").AddComponent<KText>();
        consulPrice.FontPath = "Fonts/PT_Sans-Regular";
        consulPrice.FontSize = 33;
        consulPrice.Color = Color.white;
        consulPrice.Text = string.Format("+{0}", GameConst.SECOND_DAY_CONSUL);
        consulPrice.Load();

        advicePanel.AddChild(adviceIcon);
        advicePanel.AddChild(consulPrice);
        advicePanel.Sort();

        stackPanel.AddChild(advicePanel);
        stackPanel.Sort();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.OkOnly,
            stackPanel,
            LangLibrary.GetText("Second.Title"),
            "Line",
            Color.white,
            Color.white,
            60,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            null
        );

        // The "Line" title icon is tinted with Palette.WhiteTransparent instead of being drawn in
        // full colour.
        result.TitleIcon.Color = Palette.WhiteTransparent;

        result.YesButton.Text = LangLibrary.GetText("Second.Button");
        result.YesButton.Label.Color = Color.black;
        // Centres the action button horizontally. It is styled green with a darker money-green
        // pressed colour and sized like the buttons of the reward dialogs.
        result.YesButton.transform.localPosition = new Vector3(0, result.YesButton.transform.localPosition.y, result.YesButton.transform.localPosition.z);
        result.YesButton.Color = result.YesButton.NormalColor = Palette.StoreButtonGreen;
        result.YesButton.PressedColor = Palette.MoneyGreen;
        result.YesButton.Size = new Vector2(result.Width * 0.85f, 115);

        //shift
        result.Title.transform.Translate(0, 40, 0);
        result.Content.transform.Translate(0, 40, 0);
        result.YesButton.transform.Translate(0, 40, 0);

        //add close button
        KSpriteButton closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        // The close button is a child of the dialog root. It sits 40 units inside the top-right
        // corner and one unit forward in z, and its press closes the dialog with Cancel.
        closeButton.transform.parent = result.transform;
        closeButton.transform.localPosition = new Vector3(result.Width * 0.5f - 40, result.Height * 0.5f - 40, -1);
        closeButton.SortingOrder = 1;
        closeButton.Layer = GameplayHelper.HelpLayer;
        closeButton.NormalColor = Palette.GrayDark;
        closeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        closeButton.NormalSpritePath = "CloseButton";
        closeButton.OnPressed += delegate { result.OnCloseHandler(DialogResult.Cancel); };
        closeButton.Load();

        //timer
        Player.Instance.AdvicesBonusTime = Player.Instance.SafeUtcNow;

        // Just before this text is created, Player.Instance.AdvicesBonusTime is stamped with the
        // current safe UTC time. Each time this dialog is built, the bonus window therefore
        // restarts from that moment.
        KText timer = new GameObject("Timer").AddComponent<KText>();
        timer.Color = Palette.MoneyGreen;
        timer.FontPath = "Fonts/PT_Sans-Regular";
        timer.FontSize = 25;
        timer.Text = "00:00:00";
        timer.gameObject.layer = GameplayHelper.HelpLayer;
        timer.SortingOrder = 1;
        timer.Load();

        timer.transform.parent = result.YesButton.transform;
        // The x offset right-aligns the timer with the button: with a dialog width of 600 the
        // button's half width is 0.85*600/2 = 255, and a timer 100 wide gets x = 255 - 50 = 205,
        // so its right edge sits at 255. The y offset places it above the button with a 50 gap.
        timer.transform.localPosition = new Vector3(result.Width * 0.425f - timer.Size.x * 0.5f, (result.YesButton.Size.y + timer.Size.y) * 0.5f + 50, -2);

        var runOutTimer = timer.gameObject.AddComponent<RunOutTimer>();
        // The timer counts down to the stamp plus one day. Value is read from the nullable time
        // assigned just above, so it holds a value here.
        runOutTimer.Init(Player.Instance.AdvicesBonusTime.Value.AddDays(1));

        return result;
    }

    /// <summary>
    /// Gives the second-day advice reward. It works like VipReward with only the advice icon and
    /// SECOND_DAY_CONSUL, and it reuses the "Vip.Daily" title text.
    /// </summary>
    public static PopupDialog SecondDayReward(DialogHandler callBack = null)
    {
        StackPanel stackPanel = new GameObject("Content").AddComponent<StackPanel>();
        stackPanel.Offset = 15;
        stackPanel.SortingOrder = 1;
        stackPanel.gameObject.layer = GameplayHelper.HelpLayer;
        stackPanel.Horizontal = true;

        KSprite adviceIcon = new GameObject("Description3icon2").AddComponent<KSprite>();
        adviceIcon.Load("Atlases/Gameplay/Gameplay", "ConsulIcon");
        adviceIcon.SetInnerScale(0.9f, 0.9f);

        KText consulPrice = new GameObject("Description3.2").AddComponent<KText>();
        consulPrice.FontPath = "Fonts/PT_Sans-Regular";
        consulPrice.FontSize = 33;
        consulPrice.Color = Color.white;
        consulPrice.Text = string.Format("+{0}", GameConst.SECOND_DAY_CONSUL);
        consulPrice.Load();

        // Icon and label are added and sorted directly in the horizontal row, with no reparenting,
        // because only one pair is shown.
        stackPanel.AddChild(adviceIcon);
        stackPanel.AddChild(consulPrice);
        stackPanel.Sort();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.OkOnly,
            stackPanel,
            LangLibrary.GetText("Vip.Daily"),
            "Line",
            Color.white,
            Color.white,
            80,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            "Audio/SFX/push_message"
        );

        result.TitleIcon.Color = Palette.WhiteTransparent;
        result.YesButton.Text = "OK";
        result.YesButton.transform.localPosition = new Vector3(0, result.YesButton.transform.localPosition.y, result.YesButton.transform.localPosition.z);
        result.YesButton.Color = result.YesButton.NormalColor = Palette.PassionBlue;
        result.YesButton.Size = new Vector2(result.Width * 0.85f, 115);

        // As in VipReward, OK starts a MoneyPuff of SECOND_DAY_CONSUL advices from the icon toward
        // the consul button, or to below the screen outside gameplay. The puff's completion closes
        // the dialog with Positive.
        result.DisableStdYesHandler();
        result.YesButton.OnPressed += delegate
        {
            MoneyPuff.Show(MoneyPuff.Types.Advices, GameConst.SECOND_DAY_CONSUL, adviceIcon.transform.position.Translate(0, 0, -5), Gameplay.Instance == null ? new Vector3(DScreen.Center.x, DScreen.ZeroPoint.y - 50f, -10f) : Gameplay.Instance.ConsulButton.transform.position, 0, delegate
            {
                result.OnCloseHandler(DialogResult.Positive);
            }, GameplayHelper.HelpLayer);
        };

        //shift
        result.Title.transform.Translate(0, 70, 0);
        result.Content.transform.Translate(0, 50, 0);
        result.YesButton.transform.Translate(0, 40, 0);

        return result;
    }

    /// <summary>
    /// Fills a purchase button's price label and sets the button state from one of three branches:
    /// cheat mode shows "Free", a platform that can make payments loads the price from the store,
    /// and any other platform shows "N/A".
    /// </summary>
    static void UpdatePrice(InAppProduct product, KSimpleButton button, KText cost, Vector3 wiPos)
    {
        // The label is cleared first so no earlier text is shown while the store request is
        // pending.
        cost.Text = string.Empty;
        if (AppProfile.Instance.CheatMode)
        {
            button.State = KButton.States.Normal;
            cost.Text = "Free";
        }
        else if (InAppPurchases.CanMakePayment)
        {
            // While the request runs, the button is disabled and a waiting indicator is parented
            // to it at wiPos on the help layer. Both are undone in the callback.
            button.State = KButton.States.Disabled;
            UIWaitingIndicator wi = new GameObject("Waiting").AddComponent<UIWaitingIndicator>();
            wi.transform.parent = button.transform;
            wi.transform.localPosition = wiPos;
            wi.transform.localScale = new Vector3(1, 1, 1);
            wi.LayerId = GameplayHelper.HelpLayer;
            wi.SortingOrder = 1;
            // RequestProductsData answers asynchronously through this delegate, which captures the
            // button, label and indicator.
            InAppPurchases.RequestProductsData(new InAppProduct[] { product }, delegate(object sener, InAppEventArgs args)
            {
                // The indicator is destroyed before the result is checked, so it goes away on
                // failure as well as on success.
                UnityEngine.Object.Destroy(wi.gameObject);
                // A price is shown only when the request succeeded and returned exactly one
                // product with a non-empty formatted price. Every other outcome, including extra
                // products, shows "N/A".
                if (args.Succeeded && args.Products.Length == 1)
                    cost.Text = String.IsNullOrEmpty(args.Products[0].FormattedPrice) ? "N/A" : args.Products[0].FormattedPrice;
                else
                    cost.Text = "N/A";
                // The button is re-enabled whatever the outcome, so a failed price lookup still
                // leaves it pressable.
                button.State = KButton.States.Normal;
            });
        }
        else
        {
            button.State = KButton.States.Normal;
            cost.Text = "N/A";
        }
    }

    /// <summary>
    /// Shows a newly earned achievement in Share mode with no caller callback. The share button
    /// takes a screenshot of the dialog area and opens the platform share sheet with a message and
    /// that image.
    /// </summary>
    public static PopupDialog ShareAchievementDialog(Achievement achievement)
    {
        AchievementView view = new GameObject("AchievementView").AddComponent<AchievementView>();
        view.Load(achievement);

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.Share,
            view,
            LangLibrary.GetText("Achievement.NewTitle"),
            "AchievementTitleIcon",
            Color.white,
            Color.white,
            40,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            null,
            "Audio/SFX/achievement"
        );

        //add highlight
        KSlicedSprite highlight = new GameObject("Highlight").AddComponent<KSlicedSprite>();
        // The highlight is a child of the content, 0.1 behind it in z. It spans the full dialog
        // width and is 30 taller than the content, and its edges later bound the screenshot
        // rectangle.
        highlight.transform.parent = result.Content.transform;
        highlight.gameObject.layer = GameplayHelper.HelpLayer;
        highlight.SortingOrder = 1;
        highlight.transform.localPosition = new Vector3(0, 0, 0.1f);
        highlight.Color = Palette.WhiteTransparent;
        highlight.Load("Atlases/Gameplay/Gameplay", "Rect");
        highlight.Size = new Vector2(result.Width, result.Content.Size.y + 30);

        //add close button
        KSpriteButton closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        closeButton.transform.parent = result.transform;
        // The close button sits 40 units inside the top-right corner and closes with Cancel. It is
        // hidden while the screenshot is taken.
        closeButton.transform.localPosition = new Vector3(result.Width * 0.5f - 40, result.Height * 0.5f - 40, -1);
        closeButton.SortingOrder = 1;
        closeButton.Layer = GameplayHelper.HelpLayer;
        closeButton.NormalColor = Palette.GrayDark;
        closeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        closeButton.NormalSpritePath = "CloseButton";
        closeButton.OnPressed += delegate { result.OnCloseHandler(DialogResult.Cancel); };
        closeButton.Load();

        //shift
        result.Title.transform.Translate(0, 60, 0);
        view.transform.Translate(0, 50, 0);
        result.ShareButton.transform.Translate(0, 40, 0);

        // Pressing Share puts the button in a waiting state, moves the title icon down 45 and the
        // title down 10, and hides the close button, so the captured image frames the header
        // without the close control.
        result.ShareButton.OnPressed += delegate
        {
            result.ShareButton.Waiting = true;
            result.TitleIcon.transform.Translate(0, -45, 0);
            result.Title.transform.Translate(0, -10, 0);
            closeButton.gameObject.SetActive(false);
            Rect imageRect = new Rect();
            // The screenshot rectangle runs from the highlight's left edge (inset 2) and bottom
            // edge to the dialog's right and top edges (both inset 2), in world coordinates. These
            // are read after the header shifts above.
            imageRect.xMin = highlight.transform.position.x - highlight.Size.x * 0.5f + 2;
            imageRect.yMin = highlight.transform.position.y - highlight.Size.y * 0.5f;
            imageRect.xMax = result.transform.position.x + result.Size.x * 0.5f - 2;
            imageRect.yMax = result.transform.position.y + result.Size.y * 0.5f - 2;
            // The localised share template receives the localised achievement caption, and a
            // newline and the application page URL are appended.
            string message = string.Format(
                LangLibrary.GetText("Share.Achievement"),
                LangLibrary.GetText(achievement.Caption)
            );
            message += "\n" + AppProfile.Instance.GetApplicationPageUrl(AppUrlType.Undefined);

            // The screenshot is taken asynchronously. Its callback first undoes the exact shifts
            // (+45 and +10) and shows the close button again, so the dialog looks as before when
            // it closes.
            SceneController.Instance.TakeScreenshot(ViewType.World, imageRect, delegate(Texture2D tex)
            {
                result.TitleIcon.transform.Translate(0, 45, 0);
                result.Title.transform.Translate(0, 10, 0);
                closeButton.gameObject.SetActive(true);
                Sharing.ShowDialog(message, tex);
                result.ShareButton.Waiting = false;
                // Sharing is opened with the captured texture before the dialog closes with
                // Positive.
                result.OnCloseHandler(DialogResult.Positive);
            });
        };

        return result;
    }

    /// <summary>
    /// Asks whether to support a popular passion. The text comes from the faction and the optional
    /// who index (-1 by default), and the header is surrounded by animated hearts and pluses.
    /// </summary>
    public static PopupDialog PopularPassionDialog(Faction faction, DialogHandler callBack, int who = -1)
    {
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetPassionText(faction,who);
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.Ask,
            text,
            LangLibrary.GetText("Passion.Title"),
            "PassionIcon",
            Palette.PassionBlue,
            Color.white,
            -20,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            "Audio/SFX/crowd_demonstration"
        );

        result.YesButton.Text = LangLibrary.GetText("Message.Yes").ToUpper();
        result.NoButton.Text = LangLibrary.GetText("Message.No").ToUpper();

        // Dismissing the dialog counts as Positive, the same as accepting.
        result.DefaultCloseAnswer = DialogResult.Positive;

        // Each call pre-increments delay, so the eleven decorations start at 0.74, 0.78 and so on
        // up to 1.14 seconds, appearing one after another.
        float delay = 0.7f;
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(-136, 145, -0.1f), 1, Palette.PassionBlue, PassionStuff.Heart, delay += 0.04f);
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(-119, 66, -0.1f), 0.7f, Palette.StuffRed, PassionStuff.Heart, delay += 0.04f);
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(171, 54, -0.1f), 1, Palette.StuffRed, PassionStuff.Heart, delay += 0.04f);
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(118, -2, -0.1f), 0.7f, Palette.PassionBlue, PassionStuff.Heart, delay += 0.04f);

        CreatePassionStuff(result.TitleIcon.transform, new Vector3(-7, 184, -0.1f), 1, Palette.PassionGreen, PassionStuff.Plus, delay += 0.04f);
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(-108, -10, -0.1f), 1, Palette.PassionGreen, PassionStuff.Plus, delay += 0.04f);

        CreatePassionStuff(result.TitleIcon.transform, new Vector3(143, 159, -0.1f), 0.5f, Palette.StuffRed, PassionStuff.Heart, delay += 0.04f);
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(-152, 11, -0.1f), 0.5f, Palette.StuffRed, PassionStuff.Heart, delay += 0.04f);
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(60, -53, -0.1f), 0.5f, Palette.StuffRed, PassionStuff.Heart, delay += 0.04f);

        CreatePassionStuff(result.TitleIcon.transform, new Vector3(-42, 163, -0.1f), 0.7f, Palette.PassionGreen, PassionStuff.Plus, delay += 0.04f);
        CreatePassionStuff(result.TitleIcon.transform, new Vector3(159, -24, -0.1f), 0.7f, Palette.PassionGreen, PassionStuff.Plus, delay += 0.04f);

        //tutorial
        if (Player.Instance.PassionTutorial)
        {
            // The tutorial flag is cleared before the step is queued, so the passion tutorial is
            // added only the first time this dialog is built for the player.
            Player.Instance.PassionTutorial = false;
            TutorialControl.Instance.AddStep(
                LangLibrary.GetText("Tutorial.Passion"),
                LangLibrary.GetTutorial("dictator_tutorial_22")
            );
            TutorialControl.Instance.Layer = GameplayHelper.HelpLayer;
        }

        return result;
    }

    /// <summary>
    /// Creates one animated decoration sprite as a child of parent at a local position, with a
    /// uniform scale and tint. type is used both as the object name and as the Gameplay atlas
    /// sprite name.
    /// </summary>
    static void CreatePassionStuff(Transform parent, Vector3 position, float scale, Color color, string type, float delay)
    {
        KSprite icon = new GameObject(type).AddComponent<KSprite>();
        icon.transform.parent = parent;
        icon.transform.localPosition = position;
        icon.transform.localScale = new Vector3(scale, scale, scale);
        icon.gameObject.layer = GameplayHelper.HelpLayer;
        icon.SortingOrder = 1;
        icon.Color = color;
        icon.Load("Atlases/Gameplay/Gameplay", type);
        // ActionsLocalMode is set after the sprite is placed and loaded and before the animation
        // starts, so the animation begins from the final local placement.
        icon.ActionsLocalMode = true;
        Animations.PassionStuff(icon, delay);
    }

    /// <summary>
    /// Offers free money from the plane. It shows the "Plane.FreeMoney" text, a purchase item worth
    /// VUNGLE_BONUS, a green free button with flying money sprites, and a close button.
    /// </summary>
    public static PopupDialog MoneyPlaneDialog(DialogHandler callBack)
    {
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("Plane.FreeMoney");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.OkOnly,
            text,
            LangLibrary.GetText("Plane.Title"),
            "Plane",
            Color.white,
            Color.white,
            150,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            null
        );

        // Dismissal reports Cancel, so only the free button yields a Positive answer.
        result.DefaultCloseAnswer = DialogResult.Cancel;

        //money
        PurchaseItem pi = new GameObject("Item").AddComponent<PurchaseItem>();
        pi.Load("MoneyShadow", GameConst.VUNGLE_BONUS, Palette.MoneyGreen);
        pi.SortingOrder = 1;
        pi.Layer = GameplayHelper.HelpLayer;
        // The money item is a child of the content at y -120, so the content shift of +160 further
        // down moves it as well.
        pi.transform.parent = result.Content.transform;
        pi.transform.localPosition = new Vector3(0, -120, 0);

        //icon shift
        result.TitleIcon.SetInnerScale(0.9f, 0.9f);
        result.TitleIcon.transform.Translate(0, 35, 0);

        //text shift
        result.Title.transform.Translate(0, 170, 0);
        // The title and content move up by 170 and 160 after the title icon has been scaled to 90%
        // and raised by 35.
        result.Content.transform.Translate(0, 160, 0);

        //btn setup
        result.YesButton.transform.localPosition = new Vector3(0, result.YesButton.transform.localPosition.y + 30, result.YesButton.transform.localPosition.z);
        result.YesButton.Color = result.YesButton.NormalColor = Palette.PassionGreen;
        result.YesButton.Size = new Vector2(result.Width * 0.85f, 115);
        result.YesButton.Label.Color = Palette.AlmostBlack;
        // The "Market.Free" template is filled with a single space and then trimmed, so the
        // placeholder leaves no stray blank at either end before the text is upper-cased.
        result.YesButton.Text = string.Format(LangLibrary.GetText("Market.Free"), " ").Trim().ToUpper();

        //fx
        float delay = 0.7f;
        // The money sprites are parented to the Yes button so they move with it. Their delays are
        // 0.74, 0.78 and 0.82, and the last one is drawn smaller at 60% opacity.
        CreatePassionStuff(result.YesButton.transform, new Vector3(-141, 62, -0.1f), 1, Color.white, "MoneyFlat", delay += 0.04f);
        CreatePassionStuff(result.YesButton.transform, new Vector3(237, 127, -0.1f), 1, Color.white, "MoneyBlur", delay += 0.04f);
        CreatePassionStuff(result.YesButton.transform, new Vector3(-197, 170, -0.1f), 0.4f, Color.white.SetOpacity(0.6f), "MoneyBlur", delay += 0.04f);

        //add close button
        KSpriteButton closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        // Same close button as in the other dialogs: 40 units inside the top-right corner, closing
        // with Cancel.
        closeButton.transform.parent = result.transform;
        closeButton.transform.localPosition = new Vector3(result.Width * 0.5f - 40, result.Height * 0.5f - 40, -1);
        closeButton.SortingOrder = 1;
        closeButton.Layer = GameplayHelper.HelpLayer;
        closeButton.NormalColor = Palette.GrayDark;
        closeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        closeButton.NormalSpritePath = "CloseButton";
        closeButton.OnPressed += delegate { result.OnCloseHandler(DialogResult.Cancel); };
        closeButton.Load();

        return result;
    }

    //war dialog
    public static PopupDialog StartWarDialog(DialogHandler callBack)
    {
        // Announces the start of a war with an OkOnly dialog whose single "War.Fight" button spans
        // the dialog width, with bombs animating around the red title icon.
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("War.Text");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.OkOnly,
            text,
            LangLibrary.GetText("Action.War"),
            "WarTitleIcon",
            Palette.StuffRed,
            Color.white,
            -60,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            "Audio/SFX/event_war_start"
        );

        result.YesButton.Text = LangLibrary.GetText("War.Fight");
        // The button takes the dialog's full width and keeps its height, and its x is then set to
        // 0 so it is centred.
        result.YesButton.Size = new Vector2(result.Size.x, result.YesButton.Size.y);
        Vector3 pos = result.YesButton.transform.localPosition;
        pos.x = 0;
        result.YesButton.transform.localPosition = pos;

        //fx
        float delay = 0.8f;

        // Seven bombs start at delays 0.9 to 1.5 in steps of 0.1. Four white ones shrink from
        // scale 1 to 0.3, then three smaller BombRed ones follow.
        CreateBomb(result.TitleIcon.transform, new Vector3(-24, 31, -0.1f), 1, Color.white, delay += 0.1f);
        CreateBomb(result.TitleIcon.transform, new Vector3(106, 78, -0.1f), 0.5f, Color.white, delay += 0.1f);
        CreateBomb(result.TitleIcon.transform, new Vector3(-45, 138, -0.1f), 0.4f, Color.white, delay += 0.1f);
        CreateBomb(result.TitleIcon.transform, new Vector3(110, 195, -0.1f), 0.3f, Color.white, delay += 0.1f);

        CreateBomb(result.TitleIcon.transform, new Vector3(-24, 214, -0.1f), 0.25f, Palette.BombRed, delay += 0.1f);
        CreateBomb(result.TitleIcon.transform, new Vector3(180, 171, -0.1f), 0.2f, Palette.BombRed, delay += 0.1f);
        CreateBomb(result.TitleIcon.transform, new Vector3(44, 237, -0.1f), 0.2f, Palette.BombRed, delay += 0.1f);

        //tutorial
        if (Player.Instance.WarTutorial)
        {
            // The war tutorial is queued only once; the flag is cleared before the step is added.
            Player.Instance.WarTutorial = false;
            TutorialControl.Instance.AddStep(
                LangLibrary.GetText("Tutorial.War"),
                LangLibrary.GetTutorial("dictator_tutorial_23")
            );
            TutorialControl.Instance.Layer = GameplayHelper.HelpLayer;
        }

        return result;
    }

    /// <summary>
    /// Creates one animated bomb sprite under parent. The colour's alpha is also passed to
    /// Animations.Bomb separately from the tint.
    /// </summary>
    static void CreateBomb(Transform parent, Vector3 position, float scale, Color color, float delay)
    {
        KSprite icon = new GameObject("bomb").AddComponent<KSprite>();
        icon.transform.parent = parent;
        icon.transform.localPosition = position;
        icon.transform.localScale = new Vector3(scale, scale, scale);
        icon.gameObject.layer = GameplayHelper.HelpLayer;
        icon.SortingOrder = 1;
        icon.Color = color;
        icon.Load("Atlases/Gameplay/Gameplay", "Bomb");
        icon.ActionsLocalMode = true;
        Animations.Bomb(icon, color.a, delay);
    }

    /// <summary>
    /// Reports a lost war in an AutoClose dialog: a smoking rocket title icon and three more
    /// rockets that flip in with their own smoke.
    /// </summary>
    public static PopupDialog WarDefeatDialog(DialogHandler callBack)
    {
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("War.DefeatText");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.AutoClose,
            text,
            LangLibrary.GetText("War.DefeatTitle"),
            "WarDefeatRocket",
            Color.white,
            Color.white,
            158,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            "Audio/SFX/event_war_lost"
        );
        // The title icon is moved after Show, and the smoke particles below are attached to it
        // afterwards so they follow it.
        result.TitleIcon.transform.localPosition = new Vector3(-43, -12, -10);

        // The first smoke uses the big prefab's own colour. The second is tinted RedSmokeDark.
        CreateSmokeParticle(result.TitleIcon.transform, new Vector3(-2, 42, 2), true);
        CreateSmokeParticle(result.TitleIcon.transform, new Vector3(33, 35, 1), true, Palette.RedSmokeDark);

        //fx
        float delay = 0.4f;
        // Rockets are parented to the dialog back and start at 0.5, 0.6 and 0.7 seconds. Each
        // injection adds a small smoke particle to its rocket before the flip-in starts, and the
        // third rocket is drawn at 37% opacity.
        CreateUnfoldedSprite(result.Back.transform, "WarDefeatRocket", new Vector3(-204, 67, -10), 0.5f, Color.white, delay += 0.1f, delegate(KSprite bomb)
        {
            CreateSmokeParticle(bomb.transform, new Vector3(15, 19, 1), false);
        });
        CreateUnfoldedSprite(result.Back.transform, "WarDefeatRocket", new Vector3(128, 34, -10), 0.6f, Color.white, delay += 0.1f, delegate(KSprite bomb)
        {
            CreateSmokeParticle(bomb.transform, new Vector3(22, 21, 2), false);
        });
        CreateUnfoldedSprite(result.Back.transform, "WarDefeatRocket", new Vector3(-60, 100, -10), 0.4f, Color.white.SetOpacity(0.37f), delay += 0.1f, delegate(KSprite bomb)
        {
            CreateSmokeParticle(bomb.transform, new Vector3(5, 20, 2), false);
        });

        return result;
    }

    /// <summary>
    /// Creates a sprite under parent from the Gameplay atlas, using name as both object name and
    /// sprite name, scales it with SetInnerScale, and animates it with a vertical flip-in after
    /// delay.
    /// </summary>
    static void CreateUnfoldedSprite(Transform parent, string name, Vector3 position, float scale, Color color, float delay, Action<KSprite> injection = null)
    {
        KSprite icon = new GameObject(name).AddComponent<KSprite>();
        icon.transform.parent = parent;
        icon.transform.localPosition = position;
        icon.gameObject.layer = GameplayHelper.HelpLayer;
        icon.SortingOrder = 1;
        icon.Color = color;
        icon.Load("Atlases/Gameplay/Gameplay", name);
        icon.SetInnerScale(scale,scale);
        // The optional injection runs after the sprite is loaded and scaled but before the
        // animation starts, so any children it adds are in place when the flip-in begins.
        if (injection != null)
        {
            injection(icon);
        }
        icon.ActionsLocalMode = true;
        Animations.VerticalFlipIn(icon, delay);
    }

    /// <summary>
    /// Instantiates the "Particles/RedSmoke" prefab, or "Particles/RedSmokeBig" when big is true,
    /// parents it at a local position with unit scale, and optionally overrides its start colour.
    /// </summary>
    static void CreateSmokeParticle(Transform parent, Vector3 position, bool big, Color? color = null)
    {
        ParticleSystem ps = UnityEngine.Object.Instantiate(
            Resources.Load<ParticleSystem>("Particles/RedSmoke" + (big ? "Big" : string.Empty))
        );

        ps.transform.parent = parent;
        ps.transform.localPosition = position;
        // Scale is reset after reparenting so the particle's own scale is one, whatever the
        // parent's scale.
        ps.transform.localScale = Vector3.one;

        if (color != null)
        {
            // ParticleSystem.main is a struct accessor whose setters write to the system, so
            // assigning startColor through the local copy changes the particle system.
            var mainModule = ps.main;
            mainModule.startColor = (Color)color;
        }
    }

    /// <summary>
    /// Reports a won war in an AutoClose dialog: soldiers, shadows, hats and confetti appear one
    /// after another on the dialog back, and a confetti burst plays on the help layer.
    /// </summary>
    public static PopupDialog WarVictoryDialog(DialogHandler callBack)
    {
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("War.VictoryText");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.AutoClose,
            text,
            LangLibrary.GetText("War.VictoryTitle"),
            "WVictorySoldier2",
            Color.white,
            Color.white,
            70,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            "Audio/SFX/event_war_won"
        );
        result.TitleIcon.transform.localPosition = new Vector3(0, -20, -1);

        text.transform.Translate(0, 0, -1);

        //sprites
        float delay = 0.4f;
        // The soldiers start at 0.5, 0.6 and 0.7, the shadows at 0.8, the four hats from 0.9 to
        // 1.2, and the confetti shadow at 1.3.
        CreateUnfoldedSprite(result.Back.transform, "WVictorySoldier1", new Vector3(-172, -55, -1), 1f, Color.white, delay += 0.1f);
        CreateUnfoldedSprite(result.Back.transform, "WVictorySoldier4", new Vector3(184, -21, -1), 1f, Color.white, delay += 0.1f);
        CreateUnfoldedSprite(result.Back.transform, "WVictorySoldier3", new Vector3(-104, -25, -0.5f), 1f, Color.white, delay += 0.1f);

        KSprite icon = new GameObject("Shadow").AddComponent<KSprite>();
        icon.transform.parent = result.Back.transform;
        icon.transform.localPosition = new Vector3(0, -45, -0.1f);
        icon.gameObject.layer = GameplayHelper.HelpLayer;
        icon.SortingOrder = 1;
        icon.Load("Atlases/Gameplay/Gameplay", "WVictoryShadows");
        Animations.FadeIn(icon, delay += 0.1f);

        CreateHat(result.Back.transform, "WVictoryHat1", new Vector3(-157, 340, -2.1f), delay += 0.1f);
        CreateHat(result.Back.transform, "WVictoryHat2", new Vector3(-35, 272, -2.1f), delay += 0.1f);
        CreateHat(result.Back.transform, "WVictoryHat3", new Vector3(46, 328, -2.1f), delay += 0.1f);
        CreateHat(result.Back.transform, "WVictoryHat4", new Vector3(91, 243, -2.1f), delay += 0.1f);

        icon = new GameObject("ConfettiShadow").AddComponent<KSprite>();
        icon.transform.parent = result.Back.transform;
        icon.transform.localPosition = new Vector3(4, 99, -0.2f);
        icon.gameObject.layer = GameplayHelper.HelpLayer;
        icon.SortingOrder = 1;
        // The confetti shadow is tinted with the dialog background colour at 60% opacity and sits
        // behind the confetti sprite, which is further forward at z -2.5.
        icon.Color = Palette.DialogBack.SetOpacity(0.6f);
        icon.Load("Atlases/Gameplay/Gameplay", "WVictoryConfetti");
        Animations.FadeIn(icon, delay += 0.1f);

        //faking confetti
        icon = new GameObject("Confetti").AddComponent<KSprite>();
        icon.transform.parent = result.Back.transform;
        icon.transform.localPosition = new Vector3(-25, 181, -2.5f);
        icon.gameObject.layer = GameplayHelper.HelpLayer;
        icon.SortingOrder = 1;
        icon.Load("Atlases/Gameplay/Gameplay", "WVictoryConfetti");
        // This fade reuses the current delay without incrementing it, so the confetti and its
        // shadow fade in together at 1.3 seconds.
        Animations.FadeIn(icon, delay);

        // The burst is put on the help layer while the dialog is open. On close it is returned to
        // layer 0 only if it still exists, because Unity's null check is also true for a destroyed
        // object.
        var confetti = GameplayHelper.ExplodeConfetti(1.6f);
        confetti.gameObject.layer = GameplayHelper.HelpLayer;

        result.OnClosed += delegate
        {
            if (confetti != null)
            {
                confetti.gameObject.layer = 0;
            }
        };

        return result;
    }

    /// <summary>
    /// Creates one hat sprite from the Gameplay atlas under parent and starts its hats-up animation
    /// after delay. Unlike the other helpers it applies no scale or tint.
    /// </summary>
    static void CreateHat(Transform parent, string name, Vector3 position, float delay)
    {
        KSprite icon = new GameObject(name).AddComponent<KSprite>();
        icon.transform.parent = parent;
        icon.transform.localPosition = position;
        icon.gameObject.layer = GameplayHelper.HelpLayer;
        icon.SortingOrder = 1;
        icon.Load("Atlases/Gameplay/Gameplay", name);
        icon.ActionsLocalMode = true;
        Animations.HatsUp(icon, delay);
    }

    //cataclysm dialog
    public static PopupDialog CataclysmDialog(DialogHandler callBack)
    {
        // Shows a cataclysm in an AutoClose dialog: a smoking house icon, more houses flipping in
        // (one with a rocking roof), and bricks and cars particles that outlive the dialog.
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("Cataclysm.Text");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.AutoClose,
            text,
            LangLibrary.GetText("Action.Cataclysm"),
            "CataclysmHouse",
            Color.white,
            Color.white,
            190,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            "Audio/SFX/event_disaster"
        );
        result.TitleIcon.transform.localPosition = new Vector3(-110, 5, -1);

        // The smoke is attached after the title icon has been moved, so it stays at (40, 63)
        // relative to the icon.
        CreateSmokeParticle(result.TitleIcon.transform, new Vector3(40,63,0.1f),true, Palette.CataclysmRedDark);

        //sprites
        float delay = 0.4f;
        // The first house gets a roof child that loops forever through one cycle: a 1 s pause, a
        // swing to -25 degrees, back to -18, to -23 (each over 1 s), then a 0.5 s bounce back to
        // 0. One cycle lasts 4.5 s. The house also gets its own smoke.
        CreateUnfoldedSprite(result.Back.transform, "CataclysmHouseRoof", new Vector3(130, 25, -1), 1f, Color.white, delay += 0.1f, delegate(KSprite house)
        {
            //roof
            KSprite roof = new GameObject("Roof").AddComponent<KSprite>();
            roof.transform.parent = house.transform;
            roof.transform.localPosition = new Vector3(63, 42, 0);
            roof.gameObject.layer = GameplayHelper.HelpLayer;
            roof.SortingOrder = 1;
            roof.Load("Atlases/Gameplay/Gameplay", "Roof");

            //action
            roof.RunAction(
                new ActionRepeatForever(
                    new ActionSequence(
                        new ActionDelay(1f),
                        new ActionEaseExponentialOut(new ActionRotateTo(new Vector3(0,0,-25), 1f)),
                        new ActionEaseSinOut(new ActionRotateTo(new Vector3(0, 0, -18), 1)),
                        new ActionEaseSinIn(new ActionRotateTo(new Vector3(0, 0, -23), 1)),
                        new ActionEaseBounceOut(new ActionRotateTo(new Vector3(0, 0, 0), 0.5f))
                    )
                )
            );

            CreateSmokeParticle(house.transform, new Vector3(15,47,0.1f),false, Palette.CataclysmRed);
        });
        //structure
        CreateUnfoldedSprite(result.Back.transform, "CataclysmHouseReg", new Vector3(-22, 18, -0.9f), 1f, Color.red, delay += 0.1f);
        // The remaining houses start at 0.6, 0.7 and 0.8 seconds with red tints, and the second of
        // them gets a big smoke particle.
        CreateUnfoldedSprite(result.Back.transform, "CataclysmHouseReg", new Vector3(-173, 81, -0.9f), 1f, Palette.CataclysmRedDark,
            delay += 0.1f, delegate(KSprite house)
            {
                CreateSmokeParticle(house.transform, new Vector3(32, 36, 0.1f), true, Palette.CataclysmRed);
            }
        );
        CreateUnfoldedSprite(result.Back.transform, "CataclysmHouseReg", new Vector3(42, 79, -0.9f), 0.6f, Palette.CataclysmRed, delay += 0.1f);

        //fx
        ParticleSystem bricks = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Particles/Bricks")).GetComponent<ParticleSystem>();
        bricks.transform.parent = result.transform;
        // Both particle systems are parented to the dialog and start 50 to the left of
        // -DScreen.Center.x, 170 above the title icon and at z -9.
        bricks.transform.position = new Vector3(-DScreen.Center.x - 50, result.TitleIcon.transform.position.y + 170, -9);

        //fx
        ParticleSystem cars = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Particles/Cars")).GetComponent<ParticleSystem>();
        cars.transform.parent = result.transform;
        cars.transform.position = new Vector3(-DScreen.Center.x - 50, result.TitleIcon.transform.position.y + 170, -9);

        // When the dialog starts closing, both systems are detached from it and their looping is
        // switched off, so they are not removed with the dialog and stop after their current
        // particles.
        result.OnCloseHandler += delegate(DialogResult res)
        {
            bricks.transform.parent = null;
            var mainModule = bricks.main;
            mainModule.loop = false;
            cars.transform.parent = null;
            mainModule = cars.main;
            mainModule.loop = false;
        };
        // After the dialog has closed, the particles move to layer 0, as the confetti does in
        // WarVictoryDialog.
        result.OnClosed += delegate
        {
            bricks.gameObject.layer = 0;
            cars.gameObject.layer = 0;
        };

        result.OnOpened += delegate
        {
            // The cataclysm counter is incremented when the dialog actually opens, not when it is
            // built.
            Player.Instance.Cataclysms++;
        };

        //tutorial
        if (Player.Instance.CataclysmTutorial)
        {
            // With the cataclysm tutorial pending, the dialog's SecondsAlive is raised before the
            // tutorial step is queued.
            result.SecondsAlive = 100500;

            ShowCataclysmTutorial();
        }

        return result;
    }

    //plague dialog
    public static PopupDialog PlagueDialog(DialogHandler callBack)
    {
        // Shows a plague in an AutoClose dialog whose title icon comes from the "Atlases/Ext/Ext"
        // atlas. It reuses the "Cataclysm.Text" description.
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("Cataclysm.Text");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        var result = PopupDialog.Show(
            PopupDialog.MessageMode.AutoClose,
            text,
            LangLibrary.GetText("Action.Plague"),
            "PlagueIcon",
            Color.white,
            Color.white,
            0,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            "Audio/SFX/event_epidemic",
            false,
            "Atlases/Ext/Ext"
        );

        // The dialog width is set to the icon width plus 2, so the dialog is sized around the
        // icon.
        result.Width = result.TitleIcon.Size.x + 2;
        // As with cataclysms, the plague counter rises only when the dialog opens.
        result.OnOpened += delegate { Player.Instance.Plagues++; };

        //tutorial
        if (Player.Instance.CataclysmTutorial)
        {
            // The plague dialog uses the same CataclysmTutorial flag, so whichever of the two
            // dialogs is built first shows the tutorial and clears the flag for both.
            result.SecondsAlive = 100500;

            ShowCataclysmTutorial();
        }

        return result;
    }

    static void ShowCataclysmTutorial()
    {
        // The flag is cleared before the step is queued, so the tutorial is added at most once per
        // player flag.
        Player.Instance.CataclysmTutorial = false;
        TutorialControl.Instance.AddStep(
            LangLibrary.GetText("Tutorial.Cataclysm"),
            LangLibrary.GetTutorial("dictator_tutorial_25")
        );
        TutorialControl.Instance.Layer = GameplayHelper.HelpLayer;
    }

    /// <summary>
    /// Ends the game with a revolution dialog: description text above a yellow box showing the
    /// reason. Whatever the caller passes as the callback, GameplayHelper.EndGame runs when the
    /// dialog's callback fires.
    /// </summary>
    public static PopupDialog RevolutionDialog(bool playSfx, RevolutionReason reason, DialogHandler callBack = null)
    {
        StackPanel content = new GameObject("Panel").AddComponent<StackPanel>();
        content.Offset = 60;
        content.SortingOrder = 1;
        content.gameObject.layer = GameplayHelper.HelpLayer;

        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("Revolution.Description");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();
        content.AddChild(text);

        //reason
        float backWidth = DScreen.RefSize.x * 0.9f;

        // The reason key is built from the enum's integer value, so a reason whose value is 2
        // reads "Revolution.Reason2". The text wraps at 85% of a back that is 90% of the reference
        // width.
        KText reasonText = new GameObject("Reason").AddComponent<KText>();
        reasonText.SortingOrder = 1;
        reasonText.gameObject.layer = GameplayHelper.HelpLayer;
        reasonText.FontPath = "Fonts/PT_Sans-Regular";
        reasonText.FontSize = 30;
        reasonText.Color = Color.black;
        reasonText.Text = LangLibrary.GetText("Revolution.Reason" + (int)reason);
        reasonText.MaxWidth = backWidth * 0.85f;
        reasonText.Load();

        // The back is sized to the reason text's height plus 60, so the text must be loaded before
        // this Load call.
        KMesh reasonBack = new GameObject("ReasonBack").AddComponent<KMesh>();
        reasonBack.Load(
            new Vector3(backWidth, reasonText.Size.y + 60, 0),
            Palette.HlYellow
        );
        content.AddChild(reasonBack);

        // The reason text is parented to the back only after the back has been added to the panel.
        // Its local position (0, 6, -2) keeps it in front of the back and slightly above centre.
        reasonText.transform.parent = reasonBack.transform;
        reasonText.transform.localPosition = new Vector3(0, 6, -2);

        content.Sort();

        // Delegate combination works even when callBack is null; then EndGame is the only handler.
        // Otherwise the caller's handler runs first and EndGame runs after it.
        callBack += delegate
        {
            GameplayHelper.EndGame();
        };

        // The revolt sound plays only when playSfx is true.
        var result = PopupDialog.Show(
            PopupDialog.MessageMode.AutoClose,
            content,
            LangLibrary.GetText("Action.Revolution"),
            "RevolutionIcon",
            Palette.CataclysmRed,
            Color.white,
            -50,
            PopupDialog.HeaderStyle.Center,
            Palette.DialogBack,
            0,
            callBack,
            playSfx ? "Audio/SFX/event_revolt" : null
        );

        //q counter
        if (!GameSession.Current.Defeated)
        {
            // The Defeated flag stops the achievement progress and revolution counter from being
            // counted twice in one session when this dialog is built again.
            GameSession.Current.Defeated = true;
            AchievementProgress.IncreaseBy("Anarchy", 1);
            Player.Instance.Revolutions++;
        }

        return result;
    }

    /// <summary>
    /// Opens the purchase dialog for the consul product.
    /// </summary>
    public static PurchaseDialog BuyConsul(DialogHandler callback)
    {
        return PurchaseDialog.Show(PurchaseDialog.Product.Consul, callback);
    }

    /// <summary>
    /// Opens the money purchase dialog, passing multiplier and multiplyMoney through unchanged.
    /// </summary>
    public static PurchaseDialog BuyMoney(DialogHandler callback, int multiplier = 1, bool multiplyMoney = false)
    {
        return PurchaseDialog.Show(PurchaseDialog.Product.Money, callback, multiplier, multiplyMoney);
    }

    /// <summary>
    /// Opens the purchase dialog for the security product.
    /// </summary>
    public static PurchaseDialog BuySecurity(DialogHandler callback)
    {
        return PurchaseDialog.Show(PurchaseDialog.Product.Security, callback);
    }

    /// <summary>
    /// Opens the purchase dialog for the oil derrick product.
    /// </summary>
    public static PurchaseDialog BuyOilDerrick(DialogHandler callback)
    {
        return PurchaseDialog.Show(PurchaseDialog.Product.OilDerrick, callback);
    }

    /// <summary>
    /// Opens the VIP subscription dialog with the given callback and layout flags.
    /// </summary>
    public static SubscriptionDialog VipSubscription(DialogHandler callback = null, bool compactMode = false, bool fullscreen = false)
    {
        return SubscriptionDialog.Show(callback, compactMode, fullscreen);
    }
}
