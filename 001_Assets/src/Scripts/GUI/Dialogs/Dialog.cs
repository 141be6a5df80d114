/*
 * Base modal dialog: it sends every close request through OnCloseHandler, plays its in and out
 * transitions, and gives control back to the dialog pool when it hides or is destroyed. The base
 * transitions finish immediately, and the private post steps restore touch input, fire the
 * callbacks and call the pool's ShowNext.
 */
using UnityEngine;
using System;
using Alpha;
using Action = System.Action;

public class Dialog : KGUI, IBackCatcher
{
    public enum CloseBehavior
    {
        Destroy,
        Hide
    }

    #region CONSTANTS
    public const int LAYER = 8;
    public const int ORDER = 1;
    public const int Sort = ORDER;
    public const string ATLAS = "Atlases/Gameplay/Gameplay";
    public const string W_OPEN = "Audio/SFX/window_open";
    public const string W_CLOSE = "Audio/SFX/window_close";

    public const int TOP_BOTTOM_MARGIN = 20;
    public const int LEFT_RIGHT_MARGIN = 16;
    #endregion

    public DialogResult DefaultCloseAnswer = DialogResult.Cancel;

    protected bool isOpening = true;
    protected bool isClosing = false;

    public DialogHandler OnCloseHandler;

    public Action OnClosed;

    public Action OnOpened;

    public Action OnHided;

    protected AudioClip openSfx;

    protected AudioClip closeSfx;

    protected virtual void Awake()
    {
        // Close is subscribed here, so both InvokeClosing and the back button end up in Close,
        // along with any handlers added later.
        OnCloseHandler += Close;
    }
    
    /// <summary>
    /// Touch input stays off from here until the next dialog finishes opening, or until the pool,
    /// with nothing left, turns it back on.
    /// </summary>
    protected virtual void Close(DialogResult result)
    {
        isClosing = true;
        SceneController.Instance.TouchEnabled = false;
        DialogsPoolEffects.Hide();
        AnimateOut(CloseBehavior.Destroy);
    }
    
    public virtual void AnimateIn()
    {
        PostAnimateIn();
    }

    private void PostAnimateIn()
    {
        SceneController.Instance.TouchEnabled = true;

        if (OnOpened != null)
        {
            OnOpened();
            // OnOpened is cleared after its first call, so it fires once even if the dialog is
            // shown again after being hidden.
            OnOpened = null;
        }

        isOpening = false;
    }
    
    public virtual void AnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy) 
    {
        PostAnimateOut(afterClose);
    }

    private void PostAnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        switch (afterClose)
        {
            // Hide keeps the object alive, as the pool does for an interrupted dialog, and lets
            // the pool move on; Destroy unregisters from the back button helper, notifies,
            // advances the pool and removes the object.
            case CloseBehavior.Hide:
                Visible = false;
                SceneController.Instance.DialogsPool.ShowNext();

                if (OnHided != null)
                {
                    OnHided();
                }

                break;
            case CloseBehavior.Destroy:
                BackButtonHelper.Instance.Free(this);

                if (OnClosed != null)
                {
                    OnClosed();
                }
                SceneController.Instance.DialogsPool.ShowNext();
                Destroy(gameObject);

                break;
        }
    }

    public void InvokeClosing(DialogResult res)
    {
        OnCloseHandler(res);
    }

    #region IBackCatcher
    public virtual Action OnBackButtonPressed
    {
        get
        {
            // No back action is offered while the dialog is opening or already closing, so the
            // back button cannot start a second close.
            if (isClosing || isOpening)
            {
                return null;
            }

            return () =>
            {
                OnCloseHandler(DefaultCloseAnswer);
            };
        }
    }
    #endregion
}
