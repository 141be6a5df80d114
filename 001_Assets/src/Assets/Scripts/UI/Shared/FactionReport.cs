/*
 * Shows one faction's reputation as a row of X crosses on a full-width coloured strip. Reputation
 * above ten adds a second, gold row, and the strip also carries an icon, status badges and a
 * signed counter of the change. Load draws the crosses for the reputation before the change and
 * then calls UpdateValue. UpdateValue animates crosses dropping in or greying out between the
 * cached old value and the current one, and each finished cross calls IncreseCounter or
 * DecreseCounter to step the counter. Code that changes the faction later must call CacheRep
 * first, so UpdateValue can measure the difference. Pressing the strip flips it to show the
 * faction name, and releasing flips it back.
 */
using System;
using Alpha;
using TouchScript.Gestures;
using System.Collections.Generic;
using UnityEngine;
using Hive;
using Action = System.Action;

public class FactionReport : KSlicedSprite
{
    /// <summary>
    /// Extra horizontal gap between the right end of the cross row and the change counter.
    /// </summary>
    private const int MARGIN = 80;
    
    public KSprite Icon;
    public int Changes = 0;
    /// <summary>
    /// Strip height shared by all reports; it must be set before Load, which sizes the strip to
    /// screen width by this value.
    /// </summary>
    public static int Height;
    
    /// <summary>
    /// Signed change counter; its Value steps by one for each animated cross and is mirrored into
    /// Changes.
    /// </summary>
    private KCounterText _changes;
    private KText _name;
    /// <summary>
    /// Gap between neighbouring crosses, so one cross slot is xSize.x + _offset wide.
    /// </summary>
    protected int _offset = 6;
    /// <summary>
    /// Size of one cross. It stays zero until the first non-gold cross at index 0 is created, and
    /// any layout maths before that uses zero.
    /// </summary>
    protected Vector2 xSize = Vector2.zero;
    private BoxCollider2D _collider;
    /// <summary>
    /// Reputation when CacheRep last ran; UpdateValue animates from this value to the current one.
    /// </summary>
    private int _oldRep = 0;
    protected Faction _faction;
    /// <summary>
    /// Parent of every cross; it is hidden while the strip is flipped to show the name.
    /// </summary>
    protected KGUI _xPanel;
    
    /// <summary>
    /// Crosses in creation order, so Items[i] is the cross for reputation point i as long as
    /// crosses are appended in rank order. Greyed-out crosses stay in the list.
    /// </summary>
    public List<KGUI> Items = new List<KGUI>();
    
    public FactionReport() {}

    /// <summary>
    /// Strip colour while the name side is shown; subclasses may override these three colours.
    /// </summary>
    protected virtual Color flipColor { get { return Palette.GrayLight; } }
    protected virtual Color positiveColor { get { return Palette.GreenLight; } }
    protected virtual Color normalColor { get { return Palette.Gray; } }
    
    /// <summary>
    /// In live use this must run before the faction's reputation changes, otherwise UpdateValue
    /// sees no difference.
    /// </summary>
    public void CacheRep()
    {
        _oldRep = _faction.Reputation;
    }

    public override void Load()
    {
        throw new NotSupportedException("Faction Report: Loading without parameters not supported!");
    }
    
    /// <summary>
    /// With live false, crosses are drawn for Reputation minus changes and UpdateValue then
    /// animates the last changes points. With live true, all current crosses are drawn at once.
    /// Example: Reputation 7, changes 2, not live: five white crosses appear, then two light-green
    /// crosses drop in and the counter reads +2.
    /// </summary>
    public virtual void Load(Faction faction, Color color, int changes = 0, bool live = true, bool isPassion = false)
    {
        _faction = faction;
        
        Changes = changes;
        
        CacheRep();
        
        // In live mode the base row is drawn for the full current reputation.
        if(live)
            changes = 0;
        
        Icon = new GameObject("Icon").AddComponent<KSprite>();
        Icon.transform.parent = transform;
        Icon.Load("Atlases/Gameplay/Gameplay", faction.KeyName);
        Icon.SetInnerScale(0.6f, 0.6f);
        
        
        _xPanel = new GameObject("XPanel").AddComponent<KGUI>();
        _xPanel.transform.parent = transform;
        _xPanel.ActionsLocalMode = true;
        
        // Above ten, the first ten crosses fill the white row and the rest go on a gold row below,
        // coloured by how their rank compares with OVERFLOW_WARNING_ZONE.
        if(faction.Reputation - changes > 10)
        {
            for(int i = 0; i < 10; ++i)
            {
                CreateCross(i, Color.white);
            }
            
            for(int i = 10; i < faction.Reputation - changes; ++i)
            {
                CreateCross(i - 10, i == GameConst.OVERFLOW_WARNING_ZONE ? Palette.Orange : (i > GameConst.OVERFLOW_WARNING_ZONE ? Palette.Red : Palette.GreenLight), true);
            }
            
            // Centres the ten slots horizontally (their midpoint is slot 4.5) and lifts the panel
            // half a row so the two rows are centred vertically.
            _xPanel.transform.localPosition = new Vector3(
                -4.5f * (xSize.x + _offset), 
                (xSize.y + _offset) * 0.5f, 
                -0.1f);
        }
        else
        {
            for(int i = 0; i < faction.Reputation - changes; ++i)
                CreateCross(i, faction.Reputation - changes <= 3 ? Palette.Red : (faction.Jailed > 0 ? Palette.GrayMid : Color.white));
            
            // With no crosses, CreateCross never set xSize, so it is taken from the helper to keep
            // the positions below meaningful.
            if(faction.Reputation - changes <= 0)
                xSize = GameplayHelper.ReportCrossSize;
            
            _xPanel.transform.localPosition = new Vector3(-4.5f * (xSize.x + _offset), 0, -0.1f);
        }
        
        Icon.transform.localPosition = new Vector3(_xPanel.transform.localPosition.x - 80, -18, -0.1f);
        
        // The attempt badge animates in only when the faction is not jailed.
        if(faction.ActiveDisorder != null && faction.ActiveDisorder.Type == Disorder.Types.Attempt)
            CreateStatusIcon("AttemptIcon", faction.Jailed == 0);
        
        if(_faction.Jailed > 0)
        {
            KSprite jailedIcon = new GameObject("Icon").AddComponent<KSprite>();
            jailedIcon.transform.parent = Icon.transform;
            jailedIcon.transform.localPosition = new Vector3(-3, 18, -0.1f);
            jailedIcon.Load("Atlases/Gameplay/Gameplay", "Jail");
            jailedIcon.SetInnerScale(0.5f, 0.5f);
            
            // The drop animation with sound and haptic plays only when Jailed equals 4; other jail
            // counts show the badge without animation.
            if(_faction.Jailed == 4)
                Animations.DropDown(jailedIcon, 1f, () => {SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_in_jail"); HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);}, null, null);
        }
        
        if(isPassion)
        {
            GameObject particle = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Particles/ReportHeart"));
            particle.transform.parent = Icon.transform;
            particle.transform.localPosition = new Vector3(0, 0, -0.1f);
        }
        
        _changes = new GameObject("Changes").AddComponent<KCounterText>();
        _changes.transform.parent = transform;
        // The panel's last slot centre is 4.5 slots right of the strip centre, so the counter sits
        // half a slot past it plus MARGIN and 20 more units.
        _changes.transform.localPosition = new Vector3(5 * (xSize.x + _offset) + MARGIN + 20, 4.6f, -4f);
        _changes.FontPath = "Fonts/PT_Sans-Regular";
        _changes.FontSize = 42;
        _changes.Color = normalColor;
        _changes.Value = 0;
        _changes.Formatter = RepFormatter;
        
        
        Load("Atlases/Gameplay/Gameplay", "Rect");
        
        Color = color;
        
        Size = new Vector3(DScreen.Size.x, Height, 0);
        
        // Counter colour saved by the press handler and restored by the release handler; both
        // delegates share this local.
        Color changesColor = Color.black;
        
        _collider = gameObject.AddComponent<BoxCollider2D>();
        
        PressGesture press = gameObject.AddComponent<PressGesture>();
        press.IgnoreChildren = true;
        
        press.StateChanged += delegate(object sender, GestureStateChangeEventArgs e) {
            if(e.State == Gesture.GestureState.Ended)
            {
                // Stops running actions so a flip started by a quick earlier press or release does
                // not run alongside this one.
                StopAllActions();
                
                // The name label is created lazily on the first press and kept hidden until a flip
                // shows it.
                if(_name == null)
                {
                    _name = new GameObject("Name").AddComponent<KText>();
                    _name.transform.parent = transform;
                    _name.transform.localPosition = new Vector3(_xPanel.transform.localPosition.x - xSize.x * 0.5f, -3, -0.1f);
                    _name.transform.localScale = new Vector3(1, 1, 1);
                    _name.FontPath = "Fonts/Rodchenko";
                    _name.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
                    _name.VerticalAlignment = TextLabel.VerticalAlignment.Center;
                    _name.FontSize = 40;
                    _name.Color = Color.black;
                    _name.Text = _faction.Name;
                    _name.Load();
                    _name.gameObject.SetActive(false);
                }
                
                // Records the counter colour only while the crosses are visible, so a second press
                // on the name side does not save the black name-side colour.
                if(_xPanel.gameObject.activeSelf)
                    changesColor = _changes.Color;
                
                // The delegate swaps the strip to its name side: name shown, counter black, strip
                // recoloured, crosses hidden.
                Animations.HorizontalFlip(this, delegate() {
                    _name.gameObject.SetActive(true);
                    _changes.Color = Color.black;
                    base.Color = flipColor;
                    _xPanel.gameObject.SetActive(false);
                }, 1);
            }
        };
        
        ReleaseGesture release = gameObject.AddComponent<ReleaseGesture>();
        release.IgnoreChildren = true;
        
        release.StateChanged += delegate(object sender, GestureStateChangeEventArgs e) {
            if(e.State == Gesture.GestureState.Ended)
            {
                StopAllActions();
                
                Animations.HorizontalFlip(this, delegate() {
                    _changes.Color = changesColor;
                    base.Color = color;
                    _xPanel.gameObject.SetActive(true);
                    _name.gameObject.SetActive(false);
                }, 1);
            }
        };
        
        UpdateValue(Changes, live);
    }
    
    /// <summary>
    /// Animates from the reputation cached by CacheRep (or Reputation minus changes when live is
    /// false) to the current reputation clamped to 0..REPUTATION_MAX_TWICE, and returns that
    /// clamped value. A jailed faction returns the raw reputation with no animation. The cached
    /// difference plus changes decides between growing and shrinking. fromPlague only changes the
    /// grey-out colour.
    /// </summary>
    public virtual int UpdateValue(int changes = 0, bool live = true, bool fromPlague = false)
    {
        if(_faction.Jailed > 0)
            return _faction.Reputation;
        
        int counter = _faction.Reputation - _oldRep;
        int oldRep = _faction.Reputation;
        int replen = _faction.Reputation;
        
        if(live)
            oldRep -= counter;
        else
            oldRep -= changes;
        
        if(replen < 0)
            replen = 0;
        
        if(replen > GameConst.REPUTATION_MAX_TWICE)
            replen = GameConst.REPUTATION_MAX_TWICE;
        
        counter += changes;
        
        if(counter > 0)
        {
            // Crossing from three or fewer to above three turns the existing red crosses white.
            if(oldRep <= 3 && replen > 3)
            {
                for(int i = 0; i < oldRep; ++i)
                {
                    Animations.ApplyColor(Items[i], Color.white);
                }
                
                SoundManager.Instance.PlaySfx("Audio/SFX/reputation_grow");
            }
            
            // When the gold row first appears, the panel moves up half a row to keep both rows
            // centred.
            if(replen > 10 && oldRep <= 10)
            {
                MovePanelUp();
                
                SoundManager.Instance.PlaySfx("Audio/SFX/reputation_grow_gold");
            }
            
            // Distance between the first and tenth slot centres; dividing it by the gold cross
            // count minus one gives a spacing that squeezes the gold row into the same width.
            // Example: cross 40 wide, _offset 6, replen 20: 414 / 9 - 40 = 6, the normal gap.
            float tmp_size = (xSize.x + _offset) * 9;
            
            float smoothnest_old = replen < 10 ? _offset : (tmp_size / (oldRep - 10 - 1) - xSize.x);
            float smoothnest_new = replen < 10 ? _offset : (tmp_size / (replen - 10 - 1) - xSize.x);
            
            // Each new point gets a cross whose drop is delayed 0.2 per step, and the counter
            // ticks as each one lands.
            for(int i = oldRep; i < replen; ++i)
            {
                if(i >= 10)
                {
                    Color color;
                    
                    if(i == GameConst.OVERFLOW_WARNING_ZONE)
                        color = Palette.Orange;
                    else if(i > GameConst.OVERFLOW_WARNING_ZONE)
                        color = Palette.Red;
                    else
                        color = Palette.GreenLight;
                    
                    KGUI cross = CreateCross(i - 10, color, true, true);
                    
                    if(cross == null)
                        continue;
                    
                    Animations.DropDown(cross, 0.2f * (i - oldRep), IncreseCounter);
                    
                    //hold old items position
                    if(replen > GameConst.REPUTATION_MAX_TWICE)
                    {
                        if(i < replen - 1)
                        {
                            cross.RunAction(new ActionPositionBy(new Vector3(-(xSize.x + smoothnest_new) * (replen-i-1), 0, 0), 0.3f));
                        }
                    }
                }
                else
                {
                    Animations.DropDown(CreateCross(i, Palette.GreenLight), 0.2f * (i - oldRep), IncreseCounter);
                }
            }
            
            if(replen > GameConst.REPUTATION_MAX_TWICE)
            {
                for(int i = 10; i < oldRep; ++i)
                {
                    Items[i].RunAction(
                        new ActionEaseExponentialOut( 
                            new ActionPositionBy(
                                -((((smoothnest_old + xSize.x) * (replen - (oldRep < GameConst.REPUTATION_MAX_TWICE ? GameConst.REPUTATION_MAX_TWICE : oldRep)) - smoothnest_new + (oldRep >= GameConst.REPUTATION_MAX_TWICE ? smoothnest_old : 0)) / (replen - 10)) * (i - 10)), 
                            0, 
                            0, 
                            0.3f)
                        )
                    );
                }
            }
        }
        else if(counter < 0)
        {
            // Crosses above the new value grey out from the top down, each 0.05 later than the one
            // above, and tick the counter down; they remain in Items.
            for(int i = oldRep - 1; i >= replen; --i)
            {
                Animations.ShadeVoid(Items[i], fromPlague ? Palette.PlagueFog : Palette.GrayMid, 0.05f * (oldRep - i), DecreseCounter);
            }
            
            // Falling to three or fewer turns the remaining crosses red, bubbles the icon, and
            // plays a sound and a warning haptic.
            if(oldRep > 3 && replen <= 3)
            {
                for(int i = replen - 1; i >= 0; --i)
                {
                    Animations.ApplyColor(Items[i], Palette.Red, 0.05f * (replen - i));
                }
                
                Animations.Bubble(Icon, 0.3f, 0);
                
                SoundManager.Instance.PlaySfx("Audio/SFX/reputation_fall");
                
                HapticFeedback.DoHaptic(HapticFeedback.NotificationType.Warning);
            }
        }
        
        // Ending at exactly 19 after clamping counts toward the Adored achievement, on every call
        // that ends there.
        if(replen == 19)
            AchievementProgress.IncreaseBy("Adored", 1);
        
        return replen;
    }
    
    /// <summary>
    /// Shifts the panel up by half a row pitch over 0.2, eased in, after an optional delay;
    /// MovePanelDown is the exact reverse.
    /// </summary>
    public void MovePanelUp(float delay = 0)
    {
        _xPanel.RunAction(new ActionSequence(new ActionDelay(delay)
                                             , new ActionEaseExponentialIn( 
                                                 new ActionPositionBy(
                                                     0, 
                                                     (xSize.y + _offset) * 0.5f, 
                                                     0, 
                                                     0.2f
                                                     )
                                             )
            )
        );
    }
    
    public void MovePanelDown(float delay = 0)
    {
        _xPanel.RunAction(new ActionSequence(new ActionDelay(delay)
                                             , new ActionEaseExponentialIn( 
                                                 new ActionPositionBy(
                                                     0, 
                                                     (xSize.y + _offset) * -0.5f, 
                                                     0, 
                                                     0.2f
                                                     )
                                             )
            )
        );

    }
    
    /// <summary>
    /// Colour follows the value before the step: from -1 it lands on 0 and turns normal, from 0 or
    /// more it becomes positive and turns green, and below -1 the colour is kept.
    /// </summary>
    public void IncreseCounter()
    {
        if(_changes.Value == -1)
            _changes.Color = normalColor;
        else if(_changes.Value > -1)
            _changes.Color = positiveColor;
        
        ++_changes.Value;
        Changes = _changes.Value;
        
        SoundManager.Instance.PlaySfx("Audio/SFX/ui_x_appear");
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
    }
    
    /// <summary>
    /// Mirrors IncreseCounter: from 1 it lands on 0 and turns normal, from 0 or less it turns red,
    /// and above 1 the colour is kept.
    /// </summary>
    public void DecreseCounter()
    {
        if(_changes.Value <= 1)
            _changes.Color = _changes.Value == 1 ? normalColor : Palette.Red;
        
        --_changes.Value;
        Changes = _changes.Value;
        
        SoundManager.Instance.PlaySfx("Audio/SFX/ui_gray_x");
    }
    
    /// <summary>
    /// Positive values get a plus sign, so 3 shows as +3; zero and negative values use default
    /// formatting.
    /// </summary>
    private string RepFormatter(int value)
    {
        return value > 0 ? value.ToString("+0") : value.ToString();
    }
    
    /// <summary>
    /// Places the badge 75 units left of Icon, so Icon must exist first; only the AttemptIcon name
    /// plays the threat sound.
    /// </summary>
    protected void CreateStatusIcon(string name, bool animate = false)
    {
        KSprite sprite = new GameObject("Status").AddComponent<KSprite>();
        sprite.transform.parent = transform;
        sprite.transform.localPosition = new Vector3(Icon.transform.localPosition.x - 75, 0, -0.1f);
        sprite.Load("Atlases/Gameplay/Gameplay", name);
        
        if(animate)
        {
            if(name == "AttemptIcon")
                SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_threat", true);
            
            Animations.DropDown(sprite, 1f, () => {HapticFeedback.DoHaptic(HapticFeedback.NotificationType.Warning);}, null, null);
        }
    }

    /// <summary>
    /// Appends a cross to the panel and Items and positions it by slot index. The first non-gold
    /// cross at index 0 sets xSize, which gold crosses rely on. Gold crosses go one row pitch
    /// below; above REPUTATION_MAX_TWICE, non-live ones are squeezed so the row spans ten slots and
    /// live ones start at slot 9.
    /// </summary>
    protected virtual KGUI CreateCross(int index, Color color, bool isGold = false, bool live = false)
    {
        KSprite cross = new GameObject("X").AddComponent<KSprite>();
        cross.transform.parent = _xPanel.transform;
        cross.Color = color;
        cross.Load("Atlases/Gameplay/Gameplay", "X");
        
        Items.Add(cross);
        
        if(index == 0 && !isGold)
            xSize = GameplayHelper.ReportCrossSize;
        
        if(isGold)
        {
            if(_faction.Reputation > GameConst.REPUTATION_MAX_TWICE)
            {
                if(!live)
                {
                    // Example with a 40-wide cross, _offset 6 and reputation 21: 414 / 10 - 40 =
                    // 1.4, so eleven gold crosses sit 41.4 apart across 414 units.
                    float smoothnest_old = ((xSize.x + _offset) * 9) / (_faction.Reputation - 10 - 1) - xSize.x;
                    
                    cross.transform.localPosition = new Vector3(
                        index * (xSize.x + smoothnest_old),
                        -xSize.y - _offset,
                        0                
                    );
                }
                else
                {
                    cross.transform.localPosition = new Vector3(
                        9 * (xSize.x + _offset) ,
                        -xSize.y - _offset,
                        0                
                    );
                }    
            }
            else
            {
                cross.transform.localPosition = new Vector3(
                    index * (xSize.x + _offset),
                    -xSize.y - _offset,
                    0                
                );
            }
            
        }
        else
        {
            cross.transform.localPosition = new Vector3(
                index * (xSize.x + _offset),
                0,
                0                
            );
        }
        
        return cross;
    }
    
    /// <summary>
    /// Enables or disables the strip's collider, which the press and release gestures depend on; it
    /// does nothing before Load has added the collider.
    /// </summary>
    public void SetInput(bool value)
    {
        if(_collider != null)
            _collider.enabled = value;
    }
    
    /// <summary>
    /// Moves the strip one unit forward and scatters the crosses, icon and counter away from its
    /// position. After a delay of 2 it plays the explosion sound, tilts the strip by a small random
    /// angle, and finally invokes callBack if one is given. The pre-explosion sound starts at once.
    /// </summary>
    public void BlowItUp(Action callBack)
    {
        transform.Translate(0, 0, -1);
        
        foreach(KGUI i in Items)
            Animations.MagneticBlowUp(i, transform.position);
        
        Animations.MagneticBlowUp(Icon, transform.position);
        Animations.MagneticBlowUp(_changes, transform.position);
        
        RunAction(new ActionSequence(
            new ActionDelay(2f),
            new ActionCallFunc(delegate(IActionTarget arg) { SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_explode"); } ),
            new ActionEaseExponentialOut( 
                new ActionRotateBy(new Vector3(0, 0, Help.Random.Next(-10, 10)), 1)),
            new ActionCallFunc(delegate(IActionTarget arg) { if(callBack != null) callBack.Invoke(); }))
        );

        SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_pre_explode", true);
    }
    
    /// <summary>
    /// Adds a blinking free-reputation button. After a completed interstitial ad the faction gains
    /// one point, which UpdateValue animates live as one new cross with +1; the button then fades
    /// and its blinking parent is destroyed.
    /// </summary>
    public void CreateFreeRep()
    {
        VipButtonAnimation blink = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/VIP"))).GetComponent<VipButtonAnimation>();
        
        blink.transform.parent = transform;
        blink.transform.localPosition = new Vector3(5f, 0, -0.2f);
        blink.Mask.transform.localScale = new Vector3(0.44f, 0.91f, 1);
        blink.RepeatTime = 3;
        
        KSpriteButton freeRepButton = new GameObject("FreeRepButton").AddComponent<KSpriteButton>();
        freeRepButton.transform.parent = transform; 
        freeRepButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        freeRepButton.NormalColor = Color.white;
        freeRepButton.NormalSpritePath = "FreeRep";
        // Reparented under the blink object, so destroying that object removes the button too.
        freeRepButton.transform.parent = blink.transform;
        freeRepButton.transform.localPosition = Vector3.zero;
        freeRepButton.Load();
        
        freeRepButton.OnPressed += delegate(object sender, EventArgs e) {
            AdHelper.ShowInterstitial("gameplay_free_reputation", 0, delegate(bool res) {
                // A failed ad grants nothing and leaves the button in place.
                if(!res)
                    return;
                
                // Caches before incrementing so the live UpdateValue sees a difference of exactly
                // one.
                CacheRep();
                
                ++_faction.Reputation;
                
                UpdateValue(0);
                
                AdHelper.RefreshStagedInterstitialDelay();
                
                Animations.FadeOut(freeRepButton, 0, 2, delegate() {Destroy(blink.gameObject);});
            });
        };
        
        Animations.DropDown(freeRepButton, 0);
    }
}
