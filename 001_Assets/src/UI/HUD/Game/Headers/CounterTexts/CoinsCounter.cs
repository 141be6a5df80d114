/*
 * Coin counter that adds a plus icon beside the number and keeps it to the right of the text
 * whenever the text view changes.
 */
using UnityEngine;

public class CoinsCounter : Counter
{
    private KSprite _plusIcon;
    
    public override void Load ()
    {
        _plusIcon = new GameObject("Plus").AddComponent<KSprite>();
        _plusIcon.Load("Atlases/Gameplay/Gameplay", "StorePlus");
        // The plus icon hangs under the counter's parent rather than the counter, and FixedPlusPos
        // places it in world space.
        _plusIcon.transform.parent = transform.parent;

        Load<CoinsUpdater> (Color.white, "CoinsIcon"); 

        _text.OnViewChanged += FixedPlusPos;
    }

    public void FixedPlusPos()
    {
        // The label is updated first so _text.Size matches the new text. The icon then sits 10
        // units past the text width plus half its own width.
        _text.Label.Update();
        _plusIcon.transform.position = transform.position + new Vector3(_text.Size.x + _plusIcon.Size.x * 0.5f + 10, 0, 0);
    }

    public void PlusBounce()
    {
        Animations.XBounce(_plusIcon, 1.3f);
    }

    public void HidePlus()
    {
        _plusIcon.gameObject.SetActive(false);
    }

    public void ShowPlus()
    {
        _plusIcon.gameObject.SetActive(true);
    }

    override public Color Color
    {
        get{return _text.Color;}
        set{_text.Color = Help.SetOpacity(_text.Color, value.a);
            Icon.Color = Help.SetOpacity(Icon.Color, value.a);
            _plusIcon.Color = Help.SetOpacity(_plusIcon.Color, value.a);
        }
    }

    override protected void OnDestroy()
    {
        _text.OnViewChanged -= FixedPlusPos;
        base.OnDestroy();
    }
}
