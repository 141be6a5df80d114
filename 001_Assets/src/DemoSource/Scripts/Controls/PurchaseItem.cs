/*
 * Shows a reward line: an atlas icon on the left and a "+ amount" label on the right. Only the
 * three-argument Load builds the control. It creates both children and calls base.Load, and only
 * then positions them from the combined Size. Layer and SortingOrder are forwarded to both
 * children, so they can only be set after Load has created them.
 */
using UnityEngine;
using Alpha;

public class PurchaseItem : KGUI {

    const int MARGIN = 10;
    KSprite _icon;
    KText _count;

    public PurchaseItem() { }

    /// <summary>
    /// The parameterless overload always throws, so callers must supply the icon, amount and
    /// colour.
    /// </summary>
    public override void Load() {
        throw new System.NotSupportedException("PurchaseItem: You can't load this control with empty Load()!");
    }

    public void Load(string icon, int count, Color textColor) {
        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.transform.parent = transform;
        _icon.Load("Atlases/Gameplay/Gameplay", icon);

        _count = new GameObject("Count").AddComponent<KText>();
        _count.transform.parent = transform;
        _count.FontPath = "Fonts/PT_Sans-Regular";
        _count.FontSize = 45;
        _count.Color = textColor;
        _count.Text = "+ " + Help.FormatMoney(count);
        _count.Load();

        base.Load();

        // With an icon 40 wide and a label 100 wide, Size.x is 160 and hw is 80. The icon centre
        // lands at -50 and the label centre at 30, leaving MARGIN gaps at the left edge and
        // between the two.
        float hw = Size.x * 0.5f;
        _icon.transform.localPosition = new Vector3(-hw + _icon.Size.x * 0.5f + MARGIN, 0f, 0f);
        _count.transform.localPosition = new Vector3(hw - _count.Size.x * 0.5f, 6, -4f);
    }

    public override int Layer {
        get { return base.Layer; }
        set {
            base.Layer = value;
            _icon.Layer = value;
            _count.Layer = value;
        }
    }

    public override int SortingOrder {
        get { return base.SortingOrder; }
        set {
            base.SortingOrder = value;
            _icon.SortingOrder = value;
            _count.SortingOrder = value;
        }
    }

    public override Vector2 Size {
        get {
            // Returns zero until _isLoaded is set. Once loaded, the width is both children plus
            // MARGIN twice and the height is the taller child.
            if (!_isLoaded) return Vector2.zero;
            return new Vector2(_icon.Size.x + _count.Size.x + MARGIN * 2f, Mathf.Max(_icon.Size.y, _count.Size.y));
        }

        set { throw new System.NotSupportedException("PurchaseItem: You can't change the size of this object!"); }
    }
}
