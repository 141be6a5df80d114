/*
 * Builds a general modal popup whose header, caller-supplied body and buttons depend on
 * MessageMode, and animates it in and out. Show creates the object and runs Load, which creates
 * the icon, title and buttons, adds up their heights to size the back, and positions everything
 * relative to the dialog centre. AnimateIn flips the back in, then flips each _targets entry in
 * with a 0.1 s stagger, and the last entry's callback calls base.AnimateIn. In AutoClose mode,
 * AnimateIn also starts a timed close. AnimateOut stops that timer, disables touch, flips the
 * targets out in reverse stagger and then the back, and finally calls base.AnimateOut. Buy and Ask
 * show No (Negative) and Yes (Positive), OkOnly shows only Yes, Share shows a social button, and
 * AutoClose closes with Cancel on a tap or on timeout.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Alpha;
using TouchScript.Gestures;
using UnityEngine;

public class PopupDialog : Dialog
{
    #region Enum

    /// <summary>
    /// Header position
    /// </summary>
    public enum HeaderStyle
    {
        Left,
        Center
    }

    /// <summary>
    /// Message mode
    /// </summary>
    public enum MessageMode
    {
        Share,
        Buy,
        Ask,
        OkOnly,
        AutoClose
    }

    #endregion

    #region Constants

    public const int BUTTON_HEIGHT = 115;
    const int COST_BUTTON_HEIGHT = 175;
    const int HIGHLIGHTER_OFFSET = 50;

    #endregion

    #region Coroutines

    /// <summary>
    /// Kept so AnimateOut can stop a pending auto-close before it fires during the closing
    /// animation.
    /// </summary>
    IEnumerator _closingCoroutine;

    #endregion

    #region Fields

    /// <summary>
    /// Dialog mode
    /// </summary>
    public MessageMode Mode;

    /// <summary>
    /// Right side icon
    /// </summary>
    public KSprite TitleIcon;

    /// <summary>
    /// The message title
    /// </summary>
    public KText Title;

    /// <summary>
    /// The yes button
    /// </summary>
    public KSimpleButton YesButton;

    /// <summary>
    /// The no button
    /// </summary>
    public KSimpleButton NoButton;

    /// <summary>
    /// The facebook share button
    /// </summary>
    public SocialButton ShareButton;

    /// <summary>
    /// Dialog body
    /// </summary>
    public KGUI Content;

    /// <summary>
    /// The back panel
    /// </summary>
    public KSlicedSprite Back;

    /// <summary>
    /// How long the dialog stays open in AutoClose mode
    /// </summary>
    public float SecondsAlive = 10;

    /// <summary>
    /// Dialog cost (for Buy mode)
    /// </summary>
    protected int _cost;

    /// <summary>
    /// A true flag makes the element flip vertically and false flips it horizontally. The
    /// animations walk the entries in the dictionary's enumeration order.
    /// </summary>
    Dictionary<IActionTarget, bool> _targets;
    /// <summary>
    /// 80 is the height used for the Left header style; Load recomputes it for the Center style.
    /// </summary>
    int _headerHeight = 80;
    float _height;
    float _width;

    #endregion

    #region Properties

    /// <summary>
    /// Dialog height
    /// </summary>
    public float Height
    {
        get { return _height; }

        set
        {
            // Both setters rebuild Back.Size from the current pair of fields. Load writes _width
            // and _height directly instead.
            _height = value;

            if (Back != null)
                Back.Size = new Vector2(_width, _height);
        }
    }

    /// <summary>
    /// Dialog width
    /// </summary>
    public float Width
    {
        get { return _width; }

        set
        {
            _width = value;

            if (Back != null)
                Back.Size = new Vector2(_width, _height);
        }
    }

    public override Vector2 Size
    {
        // Reads Back, so it is not usable before Load has created it.
        get { return Back.Size; }
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Create new dialog
    /// </summary>
    /// <param name="mode">Dialog mode</param>
    /// <param name="content">Dialog body</param>
    /// <param name="title">Title message</param>
    /// <param name="icon">Title icon</param>
    /// <param name="iconDirection">True - vertical flip, false - horizontal flip</param>
    public static PopupDialog Show(MessageMode mode, KGUI content, string title, string icon, Color iconColor, Color titleColor, int headerAdditionalHeight, HeaderStyle headerStyle, Color backColor, int cost, DialogHandler onClose, string openSFX = null, bool iconDirection = true, string iconAtlas = Utility.ATLAS)
    {
        PopupDialog dialog = new GameObject("Message").AddComponent<PopupDialog>();
        // Load runs before onClose is attached, so the handler is added to an already built
        // dialog.
        dialog.Load(mode, content, title, icon, iconColor, titleColor, headerAdditionalHeight, headerStyle, backColor, cost, iconDirection, iconAtlas);

        if (onClose != null)
            dialog.OnCloseHandler += onClose;

        if (openSFX != null)
            dialog.openSfx = SoundManager.Instance.GetClip(openSFX);

        return dialog;
    }

    #endregion

    #region Methods

    void Load(MessageMode mode, KGUI content, string title, string icon, Color iconColor, Color titleColor, int headerAdditionalHeight, HeaderStyle headerStyle, Color backColor, int cost, bool iconDirection, string iconAtlas)
    {
        _targets = new Dictionary<IActionTarget, bool>();
        
        Back = gameObject.AddComponent<KSlicedSprite>();
        Back.Color = backColor;
        Back.SortingOrder = Sort;
        gameObject.layer = LAYER;

        Content = content;

        Mode = mode;

        // The popup is 90% of the reference width, and each of the two answer buttons takes half
        // of that.
        _width = DScreen.RefSize.x * 0.9f;

        TitleIcon = (new GameObject("Icon")).AddComponent<KSprite>();
        TitleIcon.gameObject.layer = LAYER;
        TitleIcon.transform.parent = transform;
        TitleIcon.SortingOrder = Sort;
        TitleIcon.Color = iconColor;
        TitleIcon.Load(iconAtlas, icon);
        
        Title = (new GameObject("Title")).AddComponent<KText>();
        Title.gameObject.layer = LAYER;
        Title.transform.parent = transform;
        Title.SortingOrder = Sort;
        Title.FontPath = "Fonts/PT_Sans-Regular";
        Title.FontSize = 48;
        Title.Color = titleColor;
        Title.Text = Help.ToFirstUpper(title);
        Title.Load();
        
        Content.transform.parent = transform;
        Content.transform.localPosition = new Vector3(0, 0, -0.2f);
        Content.Layer = LAYER;
        Content.SortingOrder = Sort;

        // Only the icon uses the caller's iconDirection flag; the title and content always flip
        // horizontally.
        _targets.Add(TitleIcon, iconDirection);
        _targets.Add(Title, false);
        _targets.Add(Content, false);
        
        // A No button exists only in Buy and Ask modes. Every other mode makes Positive the
        // default close answer.
        if (mode == MessageMode.Buy || mode == MessageMode.Ask)
        {
            NoButton = (new GameObject("NoButton")).AddComponent<KSimpleButton>();
            NoButton.gameObject.layer = LAYER;
            NoButton.gameObject.transform.parent = transform;
            NoButton.SortingOrder = Sort;
            NoButton.FontPath = "Fonts/PT_Sans-Regular";
            NoButton.FontSize = 40;
            NoButton.Text = Mode == MessageMode.Share ? LangLibrary.GetText("Message.Continue") : LangLibrary.GetText("Message.No");
            NoButton.Size = new Vector2(_width * 0.5f, BUTTON_HEIGHT);
            NoButton.NormalColor = Palette.ButtonRed;
            NoButton.TextColor = Color.white;
            NoButton.Load();
            NoButton.OnPressed += delegate(object sender, System.EventArgs e)
            {
                OnCloseHandler(DialogResult.Negative);
            };

        }
        else
        {
            DefaultCloseAnswer = DialogResult.Positive;
        }

        // In the Center style the icon sits above the title, so the header height is their sum
        // plus 10. For example, a 100-tall icon and a 60-tall title give 170.
        if (headerStyle == HeaderStyle.Center)
            _headerHeight = (int)(TitleIcon.Size.y + Title.Size.y + 10);

        if (mode == MessageMode.Buy || mode == MessageMode.Ask || mode == MessageMode.OkOnly)
        {
            YesButton = (new GameObject("YesButton")).AddComponent<KSimpleButton>();
            YesButton.gameObject.layer = LAYER;
            YesButton.gameObject.transform.parent = transform;
            YesButton.SortingOrder = Sort;
            YesButton.FontPath = "Fonts/PT_Sans-Regular";
            YesButton.FontSize = 40;
            YesButton.OnPressed += OnYesButtonPressed;
            // In Buy mode the Yes button is taller (175 instead of 115) so it has room for the
            // cost.
            YesButton.Size = new Vector3(_width * 0.5f, Mode == MessageMode.Buy ? COST_BUTTON_HEIGHT : BUTTON_HEIGHT, 0);
            YesButton.NormalColor = Palette.ButtonGreen;
            YesButton.TextColor = Color.white;
            YesButton.Load();
            _targets.Add(YesButton, false);

            // No is added after Yes, so the animation order is icon, title, content, Yes, No.
            if (NoButton != null)
                _targets.Add(NoButton, false);

            // Height is the header, plus the extra header height, plus the content, plus two 50
            // margins, plus the button height. For example, 80 + 0 + 300 + 100 + 115 = 595.
            _height = _headerHeight + headerAdditionalHeight + Content.Size.y + 50 + 50 + YesButton.Size.y;

        }
        else if (mode == MessageMode.Share)
        {
            ShareButton = (new GameObject("Facebook")).AddComponent<SocialButton>();
            ShareButton.transform.parent = transform;
            ShareButton.gameObject.layer = LAYER;
            ShareButton.SortingOrder = Sort;
            ShareButton.FontPath = "Fonts/PT_Sans-Regular";
            ShareButton.FontSize = 40;
            // The share label is the first word of the localized text, with its first letter
            // capitalised.
            ShareButton.Text = Help.ToFirstUpper(LangLibrary.GetText("Result.Share").Split(' ')[0]);
            ShareButton.Load();
            ShareButton.Size = new Vector3(Width * 0.9f, 114);
            _targets.Add(ShareButton, false);

            _height = _headerHeight + headerAdditionalHeight + Content.Size.y + 50 + 50 + 114;
        }
        else
        {
            // AutoClose has no buttons, so only the header, the content and the margins count
            // toward the height.
            _height = _headerHeight + headerAdditionalHeight + Content.Size.y + 50 + 50;
        }
        Back.Load(Utility.ATLAS, "Rect");

        Back.Size = new Vector3(_width, _height, 0);
        // hh is half the dialog height, and th is the vertical centre of the header band. For
        // example, height 595 gives hh 297.5 and th 257.5.
        float hh = _height * 0.5f;
        float th = hh - (_headerHeight * 0.5f);


        if (headerStyle == HeaderStyle.Left)
        {
            // In the Left style the icon and title sit side by side, each offset from the centre
            // by half the other's width plus 5, so the pair is centred together.
            TitleIcon.transform.localPosition = new Vector3(-Title.Size.x * 0.5f - 5, th, -0.1f);
            Title.transform.localPosition = new Vector3(TitleIcon.Size.x * 0.5f + 5, th, -4);
        }
        else
        {
            // In the Center style the icon goes above th and the title below it. The title is also
            // pushed down by headerAdditionalHeight.
            TitleIcon.transform.localPosition = new Vector3(0, th + Title.Size.y * 0.5f + 5, -0.1f);
            Title.transform.localPosition = new Vector3(0, th - TitleIcon.Size.y * 0.5f - headerAdditionalHeight - 5, -4);
        }
        
        // The top of the content sits 50 below the header band plus the extra header height.
        Content.transform.localPosition = new Vector3(0, hh - _headerHeight - headerAdditionalHeight - Content.Size.y * 0.5f - 50, -2);

        if (NoButton != null)
            NoButton.transform.localPosition = new Vector3(NoButton.Size.x * - 0.5f, -hh + NoButton.Size.y * 0.5f, -0.1f);


        if (Mode == MessageMode.Share)
        {
            // The share button is centred horizontally. The 57 offset is about half of its 114
            // height, which puts it at the bottom.
            float y = -hh + 57;
            ShareButton.transform.localPosition = new Vector3(0, y, -0.1f);
        }
        else if (mode == MessageMode.AutoClose)
        {
            // The isClosing check stops a second tap from sending another Cancel once the close
            // animation has begun.
            gameObject.AddComponent<TapGesture>().StateChanged += delegate(object sender, GestureStateChangeEventArgs e)
            {
                if (e.State == Gesture.GestureState.Ended && !isClosing)
                    OnCloseHandler(DialogResult.Cancel);
            };
        }
        else
            YesButton.transform.localPosition = new Vector3(YesButton.Size.x * 0.5f , -hh + YesButton.Size.y * 0.5f, -0.1f);

        //Add collider
        BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
        // The collider spans DScreen.Size on the dialog object, so it reaches beyond the visible
        // back.
        collider.size = DScreen.Size;
    }

    /// <summary>
    /// Play open animation
    /// </summary>
    public override void AnimateIn()
    {
        // W_OPEN is used only when Show did not supply a clip.
        if (openSfx == null)
            openSfx = SoundManager.Instance.GetClip(W_OPEN);

        SoundManager.Instance.PlaySfx(openSfx, true);

        // Every target starts with an x scale of zero, so it stays hidden until its own flip-in
        // begins.
        foreach (KeyValuePair<IActionTarget, bool> target in _targets)
        {
            if (target.Value)
                target.Key.Scale = new Vector3(0, 1, 1);
            else
                target.Key.Scale = new Vector3(0, 1, 1);
        }
        
        // The targets are scheduled only inside the back's completion callback, so they appear
        // after the back has opened.
        Animations.VerticalFlipIn(Back, null, delegate
        {
            float ts = 0;
            float tinterval = 0.1f;
            // The i-th target starts after i * 0.1 s. For example, five targets start at 0, 0.1,
            // 0.2, 0.3 and 0.4. Only the last target's animation calls base.AnimateIn.
            for (int i = 0; i < _targets.Count; i++)
            {
                if (_targets.ElementAt(i).Value)
                {
                    if (i == _targets.Count - 1)
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, ts, delegate { base.AnimateIn(); });
                    else
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, ts);
                }
                else
                {
                    if (i == _targets.Count - 1)
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, ts, delegate { base.AnimateIn(); });
                    else
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, ts);
                }

                ts += tinterval;
            }

            //End callback
            if (Mode == MessageMode.AutoClose)
            {
                // The auto-close timer starts once the back has opened, not when the dialog object
                // is created.
                _closingCoroutine = CloseAsync();
                StartCoroutine(_closingCoroutine);
            }

        });
        
    }

    /// <summary>
    /// Handle if player pressed yes
    /// </summary>
    void OnYesButtonPressed(object sender, System.EventArgs e)
    {
        OnCloseHandler(DialogResult.Positive);
    }

    /// <summary>
    /// Remove yes button handler
    /// </summary>
    public void DisableStdYesHandler()
    {
        // Removing this handler lets a caller give Yes other behaviour; otherwise Yes also closes
        // with Positive.
        if (YesButton != null)
            YesButton.OnPressed -= OnYesButtonPressed;
    }

    /// <summary>
    /// Play close animation
    /// </summary>
    public override void AnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        // Set first so the AutoClose tap handler ignores taps from here on.
        isClosing = true;
        
        if (closeSfx == null)
            closeSfx = SoundManager.Instance.GetClip(W_CLOSE);

        // Stopping the coroutine keeps a timeout from calling OnCloseHandler again while the
        // dialog is already closing.
        if (_closingCoroutine != null)
            StopCoroutine(_closingCoroutine);

        SceneController.Instance.TouchEnabled = false;

        float tinterval = 0.1f;
        // Delays run backwards. With five targets the first gets 0.5 and the last gets 0.1, so the
        // later elements leave first. The back then starts at the same delay as the first entry.
        float ts = _targets.Count * tinterval;
        
        foreach (KeyValuePair<IActionTarget, bool> target in _targets)
        {
            if (target.Value)
                Animations.VerticalFlipOut(target.Key, ts);
            else
                Animations.HorizontalFlipOut(target.Key, ts);
            
            ts -= tinterval;
        }

        ts = _targets.Count * tinterval;
        
        Animations.VerticalFlipOut(Back, ts, closeSfx, delegate
        {
            base.AnimateOut(afterClose);
        });
    }

    /// <summary>
    /// Close dialog when action time expired
    /// </summary>
    IEnumerator CloseAsync()
    {
        // SecondsAlive is read when the wait begins, so changing it after AnimateIn has no effect.
        yield return new WaitForSeconds(SecondsAlive);
        OnCloseHandler(DialogResult.Cancel);
    }

    #endregion
}
