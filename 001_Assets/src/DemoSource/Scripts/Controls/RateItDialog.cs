/*
 * Builds a modal "rate the app" popup and hands it back from Show. Load builds a sliced background
 * and a stack panel holding the title, star, message and rate button. It sorts the panel, then
 * sizes the background from the panel, then places a close button in its top-right corner, and
 * calls base.Load last. Each child is registered in _targets with a flag. Both buttons go through
 * OnCloseHandler with a DialogResult. The Close override acts on a Positive result before passing
 * control to the base close.
 */
using System;
using System.Collections.Generic;
using Alpha;
using UnityEngine;
using Action = System.Action;

public class RateItDialog : BaseAnimationDialog {

    KText _title;
    KSprite _star;
    KText _text;
    KSimpleButton _okButton;
    KSpriteButton _closeButton;

    public RateItDialog() { }

    public static RateItDialog Show(Action closeAction = null) {
        var dialog = new GameObject("RateItPopup").AddComponent<RateItDialog>();
        dialog.Load();
        // closeAction is attached after Load, so a null argument adds no handler.
        dialog.OnClosed += closeAction;

        return dialog;
    }

    #region Overrides

    public override void Load() {
        _targets = new Dictionary<IActionTarget, bool>();

        _back = new GameObject("Back").AddComponent<KSlicedSprite>();
        _back.transform.parent = transform;
        _back.transform.localPosition = new Vector3(0f, 0f);
        _back.gameObject.layer = LAYER;
        _back.SortingOrder = ORDER;
        _back.Color = Palette.DialogBack;
        _back.Load("Atlases/Gameplay/Gameplay", "Rect");

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = ORDER;
        _panel.Layer = LAYER;
        _panel.Offset = 30;
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(0f, 0f, -1f);
        _panel.Load();

        _title = new GameObject("Title").AddComponent<KText>();
        _title.FontPath = "Fonts/PT_Sans-Regular";
        _title.FontSize = 48;
        _title.Color = Color.white;
        _title.Text = LangLibrary.GetText("Rate.Title");
        _title.Load();
        _panel.AddChild(_title, -1);
        _targets.Add(_title, false);

        _star = new GameObject("Star").AddComponent<KSprite>();
        _star.Load("Atlases/Gameplay/Gameplay", "RateStar");
        _panel.AddChild(_star, -1);
        _targets.Add(_star, true);

        _text = new GameObject("Text").AddComponent<KText>();
        _text.Text = LangLibrary.GetText("Rate.Text");
        _text.FontPath = "Fonts/PT_Sans-Regular";
        _text.FontSize = 30;
        _text.Color = Color.white;
        _text.MaxWidth = DScreen.RefSize.x * 0.75f;
        _text.Load();
        _panel.AddChild(_text, -1);
        _targets.Add(_text, false);

        _okButton = new GameObject("RateButton").AddComponent<KSimpleButton>();
        _okButton.FontPath = "Fonts/PT_Sans-Regular";
        _okButton.FontSize = 48;
        _okButton.Text = LangLibrary.GetText("Rate.YesAnswer");
        _okButton.Size = new Vector2(DScreen.RefSize.x * 0.75f, 115f);
        _okButton.NormalColor = Palette.Violet;
        _okButton.TextColor = Color.white;
        _okButton.OnPressed += (sender, e) => { OnCloseHandler(DialogResult.Positive); };
        _okButton.Load();
        _panel.AddChild(_okButton, -1);
        _targets.Add(_okButton, false);

        // Sort runs before the panel's Size is read for the background. The 35-unit shift of the
        // text is then applied on top of its arranged position.
        _panel.Sort();

        _text.transform.Translate(0f, 35f, 0f);
        _text.Label.SpacingY = 7;

        // The background is 90% of the reference width and 90 units taller than the sorted panel,
        // which gives a margin around the stacked children.
        _back.Size = new Vector2(DScreen.RefSize.x * 0.9f, _panel.Size.y + 90f);

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = transform;
        // Places the button 50 units in from the background's top-right corner, at z -2 so it sits
        // in front of the panel at -1.
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 50f, _back.Size.y * 0.5f - 50f, -2f);
        _closeButton.SortingOrder = ORDER;
        _closeButton.Layer = LAYER;
        _closeButton.NormalColor = Palette.GrayDark;
        _closeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _closeButton.NormalSpritePath = "CloseButton";
        _closeButton.OnPressed += (sender, e) => { OnCloseHandler(DialogResult.Cancel); };
        _closeButton.Load();
        _targets.Add(_closeButton, true);

        // The collider is sized to the full screen size rather than to the background.
        var box = gameObject.AddComponent<BoxCollider2D>();
        box.size = DScreen.Size;

        base.Load();
    }

    protected override void Close(DialogResult res) {
        if (res == DialogResult.Positive) {
            // Only a Positive result, from the rate button, opens the review page and records the
            // app as rated. Cancel from the close button skips both.
            Application.OpenURL(AppProfile.Instance.GetApplicationReviewPageUrl());
            Player.Instance.IsApplicationRated = true;
        }

        base.Close(res);
    }

    #endregion
}
