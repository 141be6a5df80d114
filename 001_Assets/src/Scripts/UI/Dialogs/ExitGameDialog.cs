/*
 * Builds an exit confirmation dialog: a sliced back sprite behind a vertical stack of title, audio
 * control, message and a row of two buttons. Create makes the GameObject and runs Load, then
 * attaches the close handler and any open sound. Load registers each animated element in _targets,
 * lays out the stack, sizes the back to wrap it, and calls base.Load only after all of that. The
 * yes button reports Positive and the no button reports Negative through OnCloseHandler.
 * DefaultCloseAnswer is Cancel.
 */
using System.Collections.Generic;
using Alpha;
using UnityEngine;

public class ExitGameDialog : BaseAnimationDialog
{
    #region Constants

    /// <summary>
    /// Used both as the stack panel's gap between children and as part of the back height margin.
    /// </summary>
    protected const int OFFSET = 40;
    const int VERTICAL_OFFSET = 55;

    #endregion

    #region Properties

    public override Vector2 Size
    {
        // Reads the back sprite, which Load sizes to wrap the whole panel, so it is only
        // meaningful after Load.
        get { return _back.Size; }
    }

    #endregion

    #region Static Methods

    public static ExitGameDialog Create(DialogHandler onClose, string openSFX = null)
    {
        ExitGameDialog dialog = new GameObject("ExitGameDialog").AddComponent<ExitGameDialog>();
        // Load runs before onClose is attached, and openSfx is only replaced when a clip name is
        // given.
        dialog.Load();

        if (onClose != null)
            dialog.OnCloseHandler += onClose;

        if (openSFX != null)
            dialog.openSfx = SoundManager.Instance.GetClip(openSFX);

        return dialog;
    }

    #endregion

    #region Methods

    public override void Load()
    {
        DefaultCloseAnswer = DialogResult.Cancel;

        // Every entry in this class is added with the flag false; each element may be added only
        // once, because Dictionary.Add throws on a duplicate key.
        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = Sort;
        _back.Color = Palette.DialogBack;
        _back.Load(ATLAS, "DialogBack");
        _back.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = LAYER;

        // The dialog is 90% of the reference width. For example, RefSize.x 1000 gives w 900 and a
        // text wrap width of 900 * 0.9 - 16 = 794.
        float w = DScreen.RefSize.x * 0.9f;

        _panel = (new GameObject("Panel")).AddComponent<StackPanel>();
        _panel.SortingOrder = Sort;
        _panel.Layer = LAYER;
        _panel.transform.parent = transform;
        _panel.Offset = OFFSET;
        _panel.transform.localPosition = new Vector3(0, 0, -0.1f);

        //Title
        KText t = (new GameObject("Title")).AddComponent<KText>();
        t.FontPath = "Fonts/PT_Sans-Regular";
        t.FontSize = 48;
        t.Color = Color.white;
        t.MaxWidth = w * 0.9f - 16;
        t.Text = LangLibrary.GetText("Game.ExitTitle");
        t.Load();
        _panel.AddChild(t);
        _targets.Add(t, false);
    
        AudioControl audioControl = AudioControl.Create();
        audioControl.Load();
        _panel.AddChild(audioControl);
        _targets.Add(audioControl, false);

        //Message
        t = (new GameObject("Text")).AddComponent<KText>();
        t.FontPath = "Fonts/PT_Sans-Regular";
        t.FontSize = 30;
        t.Color = Color.white;
        t.MaxWidth = w * 0.9f - 16;
        t.Text = LangLibrary.GetText("Game.Exit");
        t.Load();
        _panel.AddChild(t);
        _targets.Add(t, false);

        //Buttons
        KGUI buttonsPanel = (new GameObject("Buttons")).AddComponent<KGUI>();
        // The row itself is not in _targets; only the two buttons inside it are animated. Its
        // height of 115 matches the buttons.
        buttonsPanel.Size = new Vector2(w, 115);
        _panel.AddChild(buttonsPanel);

        KSimpleButton b = (new GameObject("Yes")).AddComponent<KSimpleButton>();
        b.transform.parent = buttonsPanel.transform;
        b.Layer = LAYER;
        b.SortingOrder = Sort;
        b.FontPath = "Fonts/PT_Sans-Regular";
        b.FontSize = 40;
        b.Text = LangLibrary.GetText("Game.YesAnswer").ToUpper();
        // Each button takes half of w minus 16. With w 900, each button is 442 wide.
        b.Size = new Vector3((w - 16) * 0.5f, 115, 0);
        b.NormalColor = Palette.ButtonRed;
        b.TextColor = Color.white;
        b.Load();
        // Yes reports Positive, even though it is drawn in ButtonRed.
        b.OnPressed += (object sender, System.EventArgs e) => { OnCloseHandler(DialogResult.Positive); };
        _targets.Add(b, false);

        KSimpleButton n = (new GameObject("No")).AddComponent<KSimpleButton>();
        n.transform.parent = buttonsPanel.transform;
        n.Layer = LAYER;
        n.SortingOrder = Sort;
        n.Size = b.Size;
        n.FontPath = "Fonts/PT_Sans-Regular";
        n.FontSize = 40;
        n.Text = LangLibrary.GetText("Game.NoAnswer").ToUpper();
        n.NormalColor = Palette.ButtonGreen;
        n.TextColor = Color.white;
        n.Load();
        n.OnPressed += (object sender, System.EventArgs e) => { OnCloseHandler(DialogResult.Negative); };
        _targets.Add(n, false);

        // The two buttons are the same size, so offsetting each by half the other's width puts
        // their inner edges together at x 0. With a width of 442, the centres land at +221 and
        // -221.
        b.transform.localPosition = new Vector3(n.Size.x * 0.5f , 0, -0.1f);
        n.transform.localPosition = new Vector3(b.Size.x * -0.5f, 0, -0.1f);

        // Sort must run after every child is added, because the back height below depends on the
        // panel's resulting Size.y.
        _panel.Sort();
        // The back is w + 16 wide and panel height + 40 + 55 + 25 tall. For example, a panel
        // height of 500 gives 620.
        _back.Size = new Vector3(w + 16, _panel.Size.y + OFFSET + VERTICAL_OFFSET + 25, 0);

        // These nudges are applied after Sort so they shift the already stacked items. At this
        // point t is the message text, not the title, because the variable was reassigned.
        audioControl.transform.Translate(0, -15, 0);
        buttonsPanel.transform.Translate(0, -39, 0);
        t.transform.Translate(0, -10, 0);

        base.Load();
    }

    #endregion
}
