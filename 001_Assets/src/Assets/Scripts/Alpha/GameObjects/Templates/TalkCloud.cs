/*
 * Builds a speech-bubble sprite sized around a piece of GUI content, and grows or shrinks it with
 * elastic scaling. The text overload of Create sets up a centred KText and passes it to the
 * general Create, which makes the cloud object, stores flip, thin and anchor, then calls Load.
 * Load sizes the sliced sprite to the content plus margins, then reparents and positions the
 * content. It also creates the action target that both animations run on, and can add a
 * full-screen tap collider that dismisses the cloud. AnimateIn and Destroy turn scene-wide touch
 * off while they run and turn it back on when they finish.
 */
using UnityEngine;

public class TalkCloud : TransformObject {
    public const int ORDER = 3;
    /// <summary>
    /// Replaces BORDER for the top edge when the cloud is thin, both as a sprite border and for the
    /// top content margin.
    /// </summary>
    private const float THIN_BORDER = 0.1f;
    public tk2dSlicedSprite Sprite;
    public KGUI Content;
    /// <summary>
    /// Used both as the sliced-sprite border fraction and, multiplied by the sprite's bounds width,
    /// as each content margin.
    /// </summary>
    private float BORDER = 0.4f;
    private bool _flip;
    private Alpha.ActionTk2dBaseSpriteTarget _cloudTarget;
    /// <summary>
    /// Set once Destroy starts, so repeated taps or calls do not queue a second shrink animation.
    /// </summary>
    private bool _destroying;
    private bool _thin;
    private tk2dBaseSprite.Anchor _anchor;

    public Alpha.ActionTk2dBaseSpriteTarget ActionTarget {
        get { return _cloudTarget; }
    }

    public int Layer {
        get {
            return gameObject.layer;
        }
        set {
            gameObject.layer = value;
            // Content gets the same layer so it renders with the cloud; Content must already be
            // assigned.
            Content.Layer = value;
        }
    }

    public static TalkCloud Create(GameObject parent, string content, Vector3 localPosition, bool flip = true, bool center = true, bool buildCollider = false, bool thin = true, tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.LowerLeft) {
        KText textObject = new GameObject("Text").AddComponent<KText>();
        textObject.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
        textObject.VerticalAlignment = TextLabel.VerticalAlignment.Center;
        textObject.FontSize = 30;
        textObject.FontPath = "Fonts/PT_Sans-Regular";
        textObject.Color = Palette.Darkness;
        textObject.Text = content;
        textObject.MaxWidth = DScreen.Size.x * 0.8f;
        textObject.Load();
        // Spacing is applied and the label updated before the cloud is built, because Load reads
        // Content.Size to size the sprite.
        textObject.Label.SpacingY = 7;
        textObject.Label.Update();
        TalkCloud result = Create(parent, textObject, localPosition, "Atlases/Tutorial/Tutorial", "Cloud", Palette.Cloud, flip, center, buildCollider, thin, anchor);
        // Nudges the text up by 2 units after Load has placed it inside the cloud.
        textObject.transform.Translate(0, 2, 0);
        return result;
    }

    public static TalkCloud Create(GameObject parent, KGUI content, Vector3 localPosition, string atlas, string sprite, Color cloudColor, bool flip = false, bool center = true, bool buildCollider = true, bool thin = true, tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.UpperLeft) {
        TalkCloud cloud = new GameObject("Cloud").AddComponent<TalkCloud>();
        cloud.transform.parent = parent.transform;
        cloud.transform.localPosition = localPosition;
        cloud.Content = content;
        cloud._flip = flip;
        cloud._thin = thin;
        cloud._anchor = anchor;
        // Load reads _flip, _thin, _anchor and Content, so they are assigned first.
        cloud.Load(atlas, sprite, cloudColor, center, buildCollider);
        return cloud;
    }

    void Load(string atlas, string sprite, Color cloudColor, bool center, bool buildCollider) {
        Sprite = gameObject.AddComponent<tk2dSlicedSprite>();
        Sprite.SetSprite(Resources.Load<tk2dSpriteCollectionData>(atlas), sprite);
        Sprite.anchor = _anchor;
        // The second border value switches to THIN_BORDER when thin, matching marginTop below.
        Sprite.SetBorder(BORDER, _thin ? THIN_BORDER : BORDER, BORDER, BORDER);
        Sprite.color = cloudColor;
        Sprite.SortingOrder = ORDER;
        Bounds spriteBounds = Sprite.GetBounds();
        // Margins scale with the sprite's original width: with a bounds width of 100 and BORDER
        // 0.4, left and right are 40 each, so horizontalMargins is 80.
        float marginLeft = spriteBounds.size.x * BORDER;
        float marginRight = spriteBounds.size.x * BORDER;
        float marginTop = spriteBounds.size.x * (_thin ? THIN_BORDER : BORDER);
        float marginBottom = spriteBounds.size.x * BORDER;
        float horizontalMargins = marginLeft + marginRight;
        float verticalMargins = marginTop + marginBottom;
        if (_flip) {
            Sprite.FlipX = true;
        }
        Vector3 contentSize = Content.Size;
        // The sprite grows to content plus margins, e.g. 300-wide content with the 80 above gives
        // a width of 380.
        Sprite.dimensions = new Vector2(contentSize.x + horizontalMargins, contentSize.y + verticalMargins);
        Content.transform.parent = Sprite.transform;
        // Only UpperLeft and LowerLeft place the content; any other anchor leaves it at the world
        // position it had when reparented.
        switch (_anchor) {
            case tk2dBaseSprite.Anchor.UpperLeft:
                // The content centre sits half its width plus a margin right of the anchor and
                // below it; when flipped, the full cloud width is subtracted, e.g. 150 + 40 - 380
                // = -190 for 300-wide content.
                Content.transform.localPosition = new Vector3(contentSize.x * 0.5f + marginRight - (_flip ? contentSize.x + horizontalMargins : 0), contentSize.y * -0.5f - marginBottom, -1.1f);
                break;
            case tk2dBaseSprite.Anchor.LowerLeft:
                // The lower anchor mirrors this upwards, offsetting by marginTop instead of
                // marginBottom.
                Content.transform.localPosition = new Vector3(contentSize.x * 0.5f + marginRight - (_flip ? contentSize.x + horizontalMargins : 0), contentSize.y * 0.5f + marginTop, -1.1f);
                break;
        }
        Content.SortingOrder = ORDER;

        if (!center) {
            // Without centring, the content shifts left by half its width, e.g. 150 for 300-wide
            // content.
            Content.transform.Translate(contentSize.x * -0.5f, 0, 0);
        }
        _cloudTarget = new Alpha.ActionTk2dBaseSpriteTarget(Sprite);
        if (buildCollider) {
            var collider = gameObject.AddComponent<BoxCollider2D>();
            // The offset cancels the cloud's own position, so the screen-sized box is centred on
            // DScreen.Center and a tap anywhere dismisses the cloud.
            collider.offset = DScreen.Center - new Vector3(transform.position.x, transform.position.y, transform.position.z);
            collider.size = DScreen.Size;
            gameObject.AddComponent<TouchScript.Gestures.PressGesture>().StateChanged += delegate(object sender, TouchScript.Gestures.GestureStateChangeEventArgs e) {
                if (e.State == TouchScript.Gestures.Gesture.GestureState.Ended) {
                    Destroy(null);
                }
            };
        }
    }

    public void AnimateIn(System.Action callBack = null) {
        Alpha.SceneController.Instance.TouchEnabled = false;
        // X and y start at zero so the elastic ScaleTo grows the cloud to full size.
        transform.localScale = new Vector3(0, 0, 1);
        _cloudTarget.RunAction(new Alpha.ActionSequence(
        new Alpha.ActionEaseElasticOut(new Alpha.ActionScaleTo(new Vector3(1, 1, 1), 0.5f, Alpha.Axes.All)),
        new Alpha.ActionCallFunc(delegate(Alpha.IActionTarget fu) {
            // Touch is restored before the caller's callback runs.
            Alpha.SceneController.Instance.TouchEnabled = true;
            if (callBack != null) {
                callBack();
            }
        })));
    }

    public void Destroy(System.Action callBack, float callBackDelay = 0) {
        if (_destroying) {
            return;
        }
        _destroying = true;
        Alpha.SceneController.Instance.TouchEnabled = false;
        _cloudTarget.RunAction(new Alpha.ActionSequence(
        new Alpha.ActionEaseElasticIn(new Alpha.ActionScaleTo(new Vector3(0, 0, 1), 0.4f, Alpha.Axes.All)),
        new Alpha.ActionDelay(callBackDelay),
        new Alpha.ActionCallFunc(delegate(Alpha.IActionTarget fu) {
            Alpha.SceneController.Instance.TouchEnabled = true;
            if (callBack != null) {
                callBack();
            }
            // The GameObject is removed after the callback; OnDestroy then stops any actions still
            // on the target.
            Destroy(gameObject);
        })));
    }

    public Vector3 Size {
        get {
            // Measured from the sliced sprite, so it includes the margins added in Load.
            return Sprite.GetBounds().size;
        }
    }

    protected void OnDestroy() {
        _cloudTarget.StopAllActions();
    }
}
