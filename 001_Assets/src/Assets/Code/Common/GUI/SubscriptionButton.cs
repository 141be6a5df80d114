/*
 * A button that can lock itself while a request is pending. LockInterface disables it, hides the
 * label and adds a waiting indicator at IndicatorOffset with the button's layer, sorting order and
 * text colour; UnlockInterface undoes that. The indicator's existence guards both calls, so
 * locking twice or unlocking an unlocked button does nothing. The Layer, SortingOrder and Color
 * overrides pass changes on to the indicator while it exists.
 */
using System;
using UnityEngine;

/// <summary>
/// Subscription button contains Waiting indicator.
/// </summary>
public class SubscriptionButton : KSimpleButton
{
    protected UIWaitingIndicator _indicator;
    
    public Vector3 IndicatorOffset = new Vector3(0, -5, -1);

    [ContextMenu("Lock")]
    public void LockInterface()
    {
        if(_indicator != null)
            return;

        State = States.Disabled;
        // Both lock and unlock dereference Label, so it must be set.
        Label.gameObject.SetActive(false);
        
        _indicator = new GameObject("Waiting").AddComponent<UIWaitingIndicator>();
        _indicator.LayerId = Layer;
        _indicator.SortingOrder = SortingOrder;
        _indicator.transform.parent = transform;
        _indicator.transform.localPosition = IndicatorOffset;
        _indicator.transform.localScale = new Vector3(1, 1, 1);
        _indicator.Color = TextColor;
    }

    [ContextMenu("Unlock")]
    public void UnlockInterface()
    {
        if(_indicator == null)
            return;

        State = States.Normal;
        UnityEngine.Object.Destroy(_indicator.gameObject);
        _indicator = null;
        Label.gameObject.SetActive(true);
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
            if(_indicator != null)
                _indicator.LayerId = value;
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
            if(_indicator != null)
                _indicator.SortingOrder = value;
        }
    }

    public override Color Color
    {
        get
        {
            return base.Color;
        }
        set
        {
            base.Color = value;
            if(_indicator != null)
                _indicator.Color = _indicator.Color.SetOpacity(value.a);
        }
    }
}
