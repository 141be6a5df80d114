/*
 * Round HUD button showing the player's consul count. A press spends one consul through the
 * tutorial path while Player.Instance.ConsulTutorial is set, or after a confirmation dialog
 * otherwise. With no consuls left, it offers to buy a pack instead. Load builds the icon, the
 * counter badge and the press handler before base.Load, and Show, Hide and HideImmediate animate
 * the button in and out, using _isHidden to skip repeated calls.
 */
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alpha;
using Hive;

public class ConsulButton : KSpriteButton
{
    private const int MONEY_OFFSET = 20;

    private KSprite _icon;
    private KSprite _counterBack;
    private KText _counter;

    private bool _isHidden;
    public override void Load ()
    {
        CollectionPath = "Atlases/Gameplay/Gameplay";
        NormalSpritePath = "Round";
        NormalColor = DisabledColor = Palette.RoundButton;

        _icon = new GameObject ("Icon").AddComponent<KSprite> ();
        _icon.transform.parent = gameObject.transform;
        _icon.transform.localPosition = new Vector3 (0, 0, -0.1f);
        _icon.Load ("Atlases/Gameplay/Gameplay", "ConsulIcon");

        // The counter badge is a green circle at the lower right of the button, scaled to 0.45,
        // with the number as its child so both move together.
        _counterBack = new GameObject ("CounterBack").AddComponent<KSprite> ();
        _counterBack.transform.parent = gameObject.transform;
        _counterBack.Color = Palette.GreenConsul;
        _counterBack.transform.localPosition = new Vector3 (55, -38, -0.2f);
        _counterBack.Load ("Atlases/Gameplay/Gameplay", "Round");
        _counterBack.SetInnerScale(0.45f,0.45f);

        _counter = new GameObject ("StatusText").AddComponent<KText> ();
        _counter.transform.parent = _counterBack.gameObject.transform;
        _counter.FontPath = "Fonts/PT_Sans-Regular";
        _counter.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
        _counter.VerticalAlignment = TextLabel.VerticalAlignment.Center;
        _counter.FontSize = 44;
        _counter.Color = Color.white;
        _counter.transform.localPosition = new Vector3 (0, 6, -4);

        // The counter starts from the current consul count; the ConsulUpdater added below is
        // handed this label.
        _counter.Text = Player.Instance.Consul.ToString ();
        _counter.Load ();

        gameObject.AddComponent<ConsulUpdater>().Load(_counter);

        OnPressed += (sender, args) =>
        {
            if(Player.Instance.Consul > 0)
            {
                // Tutorial path: it removes the tutorial hand, unlocks the buttons when the root
                // control is a QuestionControl, spends the consul with no dialog, clears the
                // tutorial flag and queues a tutorial step.
                if(Player.Instance.ConsulTutorial)
                {
                    TutorialHand.Instance.Destroy();

                    if(Gameplay.Instance.RootControl != null)
                    {
                        var qcontr = Gameplay.Instance.RootControl as QuestionControl;
                        if(qcontr != null)
                        {
                            qcontr.UnlockButtons();
                        }
                    }

                    ApplyConsul();
                    Player.Instance.ConsulTutorial = false;
                    TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.ConsulYay"), LangLibrary.GetTutorial("dictator_tutorial_11"), () =>
                    {
                        // When that step finishes, the advices dialog is offered unless its bonus
                        // was already received; accepting requests notification permission and
                        // checks the result later.
                        if(Player.Instance.AdvicesBonusRecieved)
                            return;
                        SceneController.Instance.DialogsPool.ShowDialog(Dialogs.SecondDayAdvices((res)=>
                            {
                                if(res != DialogResult.Yes)
                                    return;
                                
                                LocalNotifications.RequestPermissions();
                                Player.Instance.NotifyAboutAdviser = true;
                                StartCoroutine(CheckPermissions ());
                            }));
                    });
                }
                else
                {
                    SceneController.Instance.DialogsPool.ShowDialog(
                        UseConsulDialog.Show((res)=>
                        {
                            if(res != DialogResult.Yes)
                                return;

                            ApplyConsul();
                        }));
                }
            }
            else
            {
                SceneController.Instance.DialogsPool.ShowDialog(
                    Dialogs.BuyConsul((res)=>
                    {
                        if(res != DialogResult.Yes)
                            return;

                        // Buying adds GameConst.CONSULS_IN_PACK to the balance before InvokePress
                        // is called.
                        Player.Instance.Consul+=GameConst.CONSULS_IN_PACK;
                        InvokePress();
                    }));
            }
        };

        base.Load();
    }

    IEnumerator CheckPermissions()
    {
        // The 10-second delay lets the permission request finish before the granted state is
        // reported to analytics.
        yield return new WaitForSeconds (10f);

        Analytics.CustomEvent ("notification", new Dictionary<string, object> 
            {
                { "permission_granted", LocalNotifications.HasPermissions }
            }
        );
    }

    private void ApplyConsul()
    {
        // Spending a consul turns off scene touch input and disables the button, in addition to
        // updating the counts and the "Brain" achievement.
        SceneController.Instance.TouchEnabled = false;
        State = States.Disabled;
        Player.Instance.Consul--;
        Player.Instance.ConsulUsed++;
        AchievementProgress.IncreaseBy("Brain",1);
    }

    public void Show(System.Action callback = null)
    {
        // When the button is already shown, the callback runs at once and nothing animates; Hide
        // mirrors this.
        if(!_isHidden)
        {
            if(callback != null)
                callback();
            return;
        }
        _isHidden = false;
        gameObject.SetActive(true);
        
        // Stops any running animation, such as an unfinished flip-out, before flipping in.
        StopAllActions();
        State = States.Normal;
        Animations.VerticalFlipIn(this, 0, callback);
        Animations.BounceOuter(this, true);
    }
    
    public void Hide(System.Action callback = null)
    {
        if(_isHidden)
        {
            if(callback != null)
                callback();
            return;
        }
        _isHidden = true;
        
        StopAllActions();
        State = States.Disabled;
        // The object is deactivated only when the flip-out finishes, right after the callback
        // runs.
        Animations.VerticalFlipOut(this, 0, null, () =>
                                   {
                                       if(callback != null)
                                           callback();
                                       
                                       gameObject.SetActive(false);
                                   });
    }

    public void HideImmediate()
    {
        _isHidden = true;
        
        StopAllActions();
        State = States.Disabled;
        // Sets the end state of a flip-out at once: x scale 0 and inactive.
        transform.localScale = new Vector3(0f,1f,1f);
        gameObject.SetActive(false);
    }

    override public Color Color
    {
        get{return base.Color;}
        set{
            base.Color = value;
            // Only the alpha of the badge and the number follows the new colour, so their own
            // colours stay while the button fades.
            _counterBack.Color = new Color(_counterBack.Color.r, _counterBack.Color.g, _counterBack.Color.b, value.a);
            _counter.Color =  new Color(_counter.Color.r,_counter.Color.g,_counter.Color.b, value.a);
        }
    }
}
