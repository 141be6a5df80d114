/*
 * A money counter in bold 50-point text with a smaller title KText placed V_OFFSET above the
 * counter's origin. Load configures both labels and then loads them. The sorting order, layer and
 * colour setters forward to the title so both stay in step; the sorting and layer setters touch
 * the title only after loading.
 */
using System;
using UnityEngine;

public class TitledCounter : KCounterText {
    private const float V_OFFSET = 5f;
    private KText _title;
    public Color TextColor = Color.black;
    public Color TitleColor = Color.black;
    public string TitleText;

    public override int SortingOrder {
        get {
            return base.SortingOrder;
        }
        set {
            base.SortingOrder = value;
            if (_isLoaded) {
                _title.SortingOrder = value;
            }
        }
    }

    public override int Layer {
        get {
            return base.Layer;
        }
        set {
            base.Layer = value;
            if (_isLoaded) {
                _title.Layer = value;
            }
        }
    }

    public override void Load() {
        Load(TextLabel.HorizontalAlignment.Left);
    }

    public void Load(TextLabel.HorizontalAlignment h) {
        HorizontalAlignment = h;
        VerticalAlignment = TextLabel.VerticalAlignment.Bottom;
        FontSize = 50;
        FontPath = "Fonts/PT_Sans-Bold";
        base.Color = TextColor;
        Formatter = Help.FormatMoney;
        // Value is reassigned to itself after Formatter is set, so the setter runs again with
        // Help.FormatMoney in place.
        Value = Value;
        //Initialize title
        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.transform.localPosition = new Vector3(0, V_OFFSET, 0);
        _title.HorizontalAlignment = h;
        _title.VerticalAlignment = TextLabel.VerticalAlignment.Top;
        _title.FontSize = 29;
        _title.FontPath = "Fonts/PT_Sans-Bold";
        _title.Color = TitleColor;
        _title.Text = TitleText;
        base.Load();
        _title.Load();
    }

    public override Vector2 Size {
        get {
            Vector2 textSize = Label.Size;
            Vector2 titleSize = _title.Label.Size;
            // Width is the wider label; height stacks both labels plus the gap, e.g. 60 and 35
            // tall give 100.
            return new Vector2(Math.Max(textSize.x, titleSize.x), textSize.y + titleSize.y + V_OFFSET);
        }
    }

    public Vector3 InnerSize {
        get {
            return Label.Size;
        }
    }

    public float GetTitleHeight() {
        return _title.Label.Size.y;
    }

    public float GetTextHeight() {
        return Label.Size.y;
    }

    public override Color Color {
        get {
            return base.Color;
        }
        set {
            // Only the alpha comes from the new value; each label keeps its own RGB, so this fades
            // both. Needs Load first, since _title is created there.
            base.Color = new Color(base.Color.r, base.Color.g, base.Color.b, value.a);
            _title.Color = new Color(_title.Color.r, _title.Color.g, _title.Color.b, value.a);
        }
    }
}
