/*
 * A toggle button for a settings option. Each press flips State between Normal and a custom
 * Checked state. The State setter fades the sprite to 0.24 opacity when checked and back to 1
 * otherwise. It also pops the scale from 1.2 back to 1 with an elastic ease, and shows a red
 * diagonal line only while checked. Layer and SortingOrder are forwarded to that line so it draws
 * with the button. The click sound plays on release, not on press.
 */
using System.Linq;
using UnityEngine;

namespace Alpha
{       
    /// <summary>
    /// Button to control parameter option.
    /// </summary>
    public class SettingsButton : KSpriteButton
    {
        /// <summary>
        /// Action target over the loaded sprite, created in LoadSprite; the State setter uses it,
        /// so State must not be set before the sprite is loaded.
        /// </summary>
        private ActionTk2dBaseSpriteTarget _target;
        private KSprite _line;

        /// <summary>
        /// Extends the base state set with Checked; the protected constructor means states come
        /// only from static fields such as this one.
        /// </summary>
        public class SettingsButtonStates : KButton.States
        {
            protected SettingsButtonStates(string value) 
                : base(value) { }
            
            public static readonly SettingsButtonStates
                Checked = new SettingsButtonStates("Checked");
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
                // Keeps the strike line on the same layer as the button.
                _line.gameObject.layer = value;
            }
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
                _line.SortingOrder = value;
            }
        }

        protected override void Awake()
        {
            // The line is built in Awake because the Layer and SortingOrder setters dereference
            // _line.
            _line = new GameObject("Line").AddComponent<KSprite>();
            _line.transform.parent = transform;
            _line.transform.localPosition = new Vector3(0, 0, -0.1f);
            // A 45 degree rotation turns the line into a diagonal strike across the sprite.
            _line.transform.localRotation = Quaternion.Euler(0, 0, 45);
            _line.Color = Color.red;
            _line.Load("Atlases/Gameplay/Gameplay", "Line");
            _line.gameObject.SetActive(_state == SettingsButtonStates.Checked);
            base.Awake();
        }

        /// <summary>
        /// Loads its sprite and try to load it texture if needed.
        /// </summary>
        protected override void LoadSprite()
        {
            base.LoadSprite();
            _target = new ActionTk2dBaseSpriteTarget(_sprite, false, true);
        }

        protected override void OnDestroy()
        {
            // Stops any running fade or scale actions before destruction.
            if((_target != null))
                _target.StopAllActions();

            base.OnDestroy();
        }

        protected override void OnPress()
        {
            // Any state other than Normal, including Disabled, goes back to Normal.
            if(State == KButton.States.Normal)
                State = SettingsButtonStates.Checked;
            else
                State = KButton.States.Normal;   
        }

        public override KButton.States State
        {
            get
            {
                return base.State;
            }
            set
            {
                // Writes the field rather than base.State, so the base setter does not run and
                // this setter does all the visual work.
                _state = value;
                                
                ActionInterval anim = null;
                if(_state == SettingsButtonStates.Checked)                
                    anim = new ActionEaseExponentialOut(new ActionOpacityTo(0.24f, 0.3f));                
                else                
                    anim = new ActionEaseExponentialOut(new ActionOpacityTo(1f, 0.3f));

                // Jumping to 1.2 first makes the elastic scale back to 1 below read as a pop.
                _target.Scale = new Vector3(1.2f, 1.2f, 1.2f);

                // Fade and scale run together as one union. Tag 99 lets the previous toggle's
                // animation be stopped first, so rapid presses do not stack animations.
                anim = new ActionUnion(anim, new ActionEaseElasticOut(new ActionScaleTo(1, 0.5f, Axes.All), Mathf.PI * 0.25f));
                anim.Tag = 99;                
                _target.StopAction(anim.Tag);
                _target.RunAction(anim);

                _line.gameObject.SetActive(_state == SettingsButtonStates.Checked);
            }
        }

        protected override void OnUnpress()
        {
            // Uses ClickDefaultSfx when no ClickSfx is set.
            SoundManager.Instance.PlaySfx(ClickSfx != null ? ClickSfx : ClickDefaultSfx);
        }

        public override Color Color
        {
            get
            {
                // Color access loads the button on demand so that _sprite exists.
                if(!_isLoaded)
                    Load();
                return _sprite.color;
            }
            set
            {
                if(!_isLoaded)
                    Load();
                _sprite.color = value;
                // After the sprite colour changes, the label is given TextColor again.
                if(Label != null)
                    Label.Color = TextColor;
            }
        }

        public bool TextVisible
        {
            get
            {
                // Both accessors need Label to be non-null.
                return Label.gameObject.activeSelf;
            }
            set
            {
                Label.gameObject.SetActive(value);
            }
        }
    }
}
