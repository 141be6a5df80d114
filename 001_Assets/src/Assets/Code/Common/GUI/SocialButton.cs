/*
 * A square social button, SIZE units wide, with a blue fill and black text. Its Waiting property
 * switches it into a busy mode. Turning Waiting on hides the label, suppresses cross-promo ads
 * through a manual strategy, adds a waiting indicator with the button's layer, sorting order and
 * text colour, and disables the button. Turning it off undoes each step and sets the state back to
 * Normal. Waiting is read from whether the indicator exists, so setting the same value twice does
 * nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// Buttons that contains an action to hand that is common for all social network emblem and a text. 
/// </summary>
public class SocialButton : KSimpleButton
{
    public const int SIZE = 114;

    private UIWaitingIndicator _waitingIndicator;
    private Hive.LLSdk.ManualCrossPromoSuppressionStrategy _cps;

    public override void Load()
    {
        Size = new Vector3(SIZE, SIZE, 0);
        NormalColor = Palette.ButtonBlue;
        TextColor = Color.black;

        base.Load();
    }
    
    public bool Waiting
    {
        get
        {
            return _waitingIndicator != null;
        }
        set
        {
            if(value == Waiting)
                return;
            
            if (value)
            {                
                if(Label != null)
                    Label.gameObject.SetActive(false);

                _cps = new Hive.LLSdk.ManualCrossPromoSuppressionStrategy(true);
                Hive.LLSdk.AdvertisingManager.Instance.SuppressCrossPromo(_cps);
                
                _waitingIndicator = UIWaitingIndicator.Create(null);
                _waitingIndicator.transform.parent = transform;                
                _waitingIndicator.transform.localPosition = new Vector3(0, -20, -0.1f);
                _waitingIndicator.LayerId = Layer;
                _waitingIndicator.SortingOrder = SortingOrder;
                _waitingIndicator.Color = TextColor;

                State = States.Disabled;
            }            
            else
            {
                if(Label != null)
                    Label.gameObject.SetActive(true);
                
                if(_cps != null)
                {
                    // Clearing SuppressManually lifts the suppression registered when waiting
                    // began.
                    _cps.SuppressManually = false;
                    _cps = null;
                }
                
                // Turning waiting off is only reached when the indicator exists, because of the
                // equality check above.
                UnityEngine.Object.Destroy(_waitingIndicator.gameObject);
                _waitingIndicator = null;
                State = States.Normal;
            }
        }
    }
}
