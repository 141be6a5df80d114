/*
 * A share icon button whose Waiting property is read as the button being Disabled. Turning it on
 * registers a manual cross-promo suppression and disables the button; turning it off lifts that
 * suppression and sets Normal. Because Waiting reads State, disabling the button by other means
 * also makes it report as waiting.
 */
using UnityEngine;

/// <summary>
/// Buttons that contains an action to hand that is common for all social network emblem and a text. 
/// </summary>
public class SocialIconButton : KSpriteButton
{
    private Hive.LLSdk.ManualCrossPromoSuppressionStrategy _cps;

    public override void Load()
    {
        CollectionPath = "Atlases/Gameplay/Gameplay";
        NormalSpritePath = "ShareIcon";
        // The same white for normal and disabled keeps the icon looking unchanged while it waits.
        NormalColor = DisabledColor = Color.white;

        base.Load();
    }

    public bool Waiting
    {
        get
        {
            return State == States.Disabled;
        }
        set
        {
            if(value == Waiting)
                return;
            
            if (value)
            {  
                _cps = new Hive.LLSdk.ManualCrossPromoSuppressionStrategy(true);
                Hive.LLSdk.AdvertisingManager.Instance.SuppressCrossPromo(_cps);              
                State = States.Disabled;
            }            
            else
            {
                if(_cps != null)
                {
                    _cps.SuppressManually = false;
                    _cps = null;
                }

                State = States.Normal;
            }
        }
    }
}
