/*
 * Shows a row of settings toggles: SFX mute, music mute and, when iPhone.IsTapticAvailable is
 * true, a haptics toggle. Each press flips the matching setting, and the Checked state marks muted
 * sound or disabled haptics. Create sets Space before Load runs. Load lays out the buttons so that
 * neighbours are always Space apart, then sizes the control around the icons and their labels. The
 * Layer and SortingOrder setters skip buttons that do not exist yet, so they are usable before
 * Load and when the haptics button is absent.
 */
using UnityEngine;
using Hive;
using Alpha;

public class AudioControl : KGUI
{
    private SettingsButton _sfxButton;
    private SettingsButton _musicButton;
    private SettingsButton _hapticButton;

    /// <summary>
    /// This is the horizontal distance between neighbouring buttons. A negative value makes Load
    /// use 60% of the screen centre's x.
    /// </summary>
    public float Space = -1f;

    public AudioControl()
    {
    }

    public static AudioControl Create(float space = -1f)
    {
        var control = new GameObject("AudioControl").AddComponent<AudioControl>();
        control.Space = space;
        return control;
    }

    public override void Load()
    {
        base.Load();

        if (Space < 0)
        {
            Space = DScreen.Center.x * 0.6f;
        }

        // The labels are pushed this far below their icons, and the same margin feeds the height
        // calculation below.
        float textMargin = 64;

        _sfxButton = new GameObject("SFX").AddComponent<SettingsButton>();
        _sfxButton.transform.parent = transform;
        _sfxButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _sfxButton.NormalSpritePath = "Sfx";
        _sfxButton.NormalColor = Color.white;
        _sfxButton.PressedColor = Color.white;
        _sfxButton.FontPath = "Fonts/PT_Sans-Regular";
        _sfxButton.FontSize = 30;
        _sfxButton.Text = LangLibrary.GetText("Settings.SFX");
        _sfxButton.Load();
        _sfxButton.Label.transform.Translate(0, -textMargin, 0);
        _sfxButton.OnPressed += (sender, e) =>
        {
            SoundManager.Instance.MuteSfx = !SoundManager.Instance.MuteSfx;
        };
        // Checked means muted. The state is set from SoundManager when the control is built, and
        // the toggle keeps it in step with each press.
        if (SoundManager.Instance.MuteSfx)
            _sfxButton.State = SettingsButton.SettingsButtonStates.Checked;

        _musicButton = new GameObject("Music").AddComponent<SettingsButton>();
        _musicButton.transform.parent = transform;
        _musicButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _musicButton.NormalSpritePath = "Music";
        _musicButton.NormalColor = Color.white;
        _musicButton.PressedColor = Color.white;
        _musicButton.FontPath = "Fonts/PT_Sans-Regular";
        _musicButton.FontSize = 30;
        _musicButton.Text = LangLibrary.GetText("Settings.BGM");
        _musicButton.Load();
        _musicButton.Label.transform.Translate(0, -textMargin, 0);
        _musicButton.OnPressed += (sender, e) =>
        {
            SoundManager.Instance.MuteMusic = !SoundManager.Instance.MuteMusic;
        };
        if (SoundManager.Instance.MuteMusic)
            _musicButton.State = SettingsButton.SettingsButtonStates.Checked;

        if (iPhone.IsTapticAvailable)
        {
            _hapticButton = new GameObject("Haptic").AddComponent<SettingsButton>();
            _hapticButton.transform.parent = transform;
            _hapticButton.CollectionPath = "Atlases/MainMenu/MainMenu";
            _hapticButton.NormalSpritePath = "Haptic";
            _hapticButton.NormalColor = Color.white;
            _hapticButton.PressedColor = Color.white;
            _hapticButton.FontPath = "Fonts/PT_Sans-Regular";
            _hapticButton.FontSize = 30;
            // This label is literal, and UpdateText refreshes only the SFX and music labels.
            _hapticButton.Text = "TAPTIC";
            _hapticButton.Load();
            _hapticButton.Label.transform.Translate(0, -textMargin, 0);
            _hapticButton.OnPressed += (sender, e) =>
            {
                Player.Instance.TapticEnabled = !Player.Instance.TapticEnabled;
                // A heavy pulse confirms that haptics were just switched on; switching them off
                // gives no pulse.
                if (Player.Instance.TapticEnabled)
                    HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy);
            };
            // Here Checked means haptics are off, following the same convention as the mute
            // buttons.
            if (!Player.Instance.TapticEnabled)
                _hapticButton.State = SettingsButton.SettingsButtonStates.Checked;


            // Three buttons sit at -Space, 0 and +Space, and two sit at ±Space/2, so neighbours
            // are Space apart either way. Example: Space 300 gives -300, 0, 300 or -150, 150.
            _sfxButton.transform.localPosition = new Vector3(-Space, 0, 0);
            _musicButton.transform.localPosition = Vector3.zero;
            _hapticButton.transform.localPosition = new Vector3(Space, 0, 0);
        }
        else
        {
            _sfxButton.transform.localPosition = new Vector3(-Space * 0.5f, 0, 0);
            _musicButton.transform.localPosition = new Vector3(Space * 0.5f, 0, 0);
        }

        // The width is taken from the SFX button alone. The height is half of (icon + label), plus
        // the label margin, plus 16. Example: icon 100 and label 40 give 70 + 64 + 16 = 150.
        _size = _sfxButton.Size;
        _size.y = (_sfxButton.Size.y + _sfxButton.Label.Size.y) * 0.5f + textMargin + 16;
        // Every button is raised by half of the extra height. In the example above, that is (150 -
        // 100) * 0.5 = 25, which keeps icon and label inside the control's bounds.
        float yShift = (_size.y - _sfxButton.Size.y) * 0.5f;
        
        _sfxButton.transform.Translate(0, yShift, 0);
        _musicButton.transform.Translate(0, yShift, 0);
        if (_hapticButton != null)
            _hapticButton.transform.Translate(0, yShift, 0);
    }

    public void UpdateText()
    {
        _sfxButton.Text = LangLibrary.GetText("Settings.SFX");
        _musicButton.Text = LangLibrary.GetText("Settings.BGM");
    }

    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;
            if (_sfxButton != null)
                _sfxButton.SortingOrder = value;
            if (_musicButton != null)
                _musicButton.SortingOrder = value;
            if (_hapticButton != null)
                _hapticButton.SortingOrder = value;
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
            if (_sfxButton != null)
                _sfxButton.Layer = value;
            if (_musicButton != null)
                _musicButton.Layer = value;
            if (_hapticButton != null)
                _hapticButton.Layer = value;
        }
    }

    public void HideText()
    {
        // Only the labels are hidden; the size computed in Load stays the same.
        _sfxButton.TextVisible = false;
        _musicButton.TextVisible = false;
        if (_hapticButton != null)
            _hapticButton.TextVisible = false;
    }
}
