/*
 * Load builds the look: a sliced dialog background 80% of the reference width and 300 high, a
 * localized wait text and a waiting indicator, all on the dialog layer and order. Create makes a
 * new game object, loads it, and adds the callback, when one is given, to OnCloseHandler.
 */
using System;
using UnityEngine;

// A modal "please wait" box: it stays until SetDialogResult closes it with the result of what it waited for.
public class WaitingDialog : Dialog
{
    public static WaitingDialog Create(DialogHandler callBack)
    {
        var dialog = new GameObject("WaitingDialog").AddComponent<WaitingDialog>();
        dialog.Load();
        if (callBack != null)
            dialog.OnCloseHandler += callBack;
        return dialog;
    }

    public override void Load()
    {
        gameObject.layer = LAYER;

        var back = gameObject.AddComponent<KSlicedSprite>();
        back.SortingOrder = ORDER;
        back.Color = Palette.DialogBack;
        back.Load("Atlases/Gameplay/Gameplay", "DialogBack");
        back.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        back.Size = new Vector2(DScreen.RefSize.x * 0.8f, 300);

        var text = new GameObject("Text").AddComponent<KText>();
        text.transform.parent = transform;
        // The text sits 40 above the centre and the indicator 60 below it, both slightly in front
        // of the background.
        text.transform.localPosition = new Vector3(0, 40, -0.1f);
        text.Layer = LAYER;
        text.SortingOrder = ORDER;
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 40;
        text.Text = LangLibrary.GetText("Market.PleaseWait");
        text.Load();

        var indicator = new GameObject("Waiting").AddComponent<UIWaitingIndicator>();
        indicator.transform.parent = transform;
        indicator.transform.localPosition = new Vector3(0, -60, -0.1f);
        indicator.LayerId = LAYER;
        indicator.Color = Color.white;

        base.Load();
    }

    public void SetDialogResult(DialogResult result)
    {
        // The result goes through OnCloseHandler to the callback that Create attached.
        OnCloseHandler(result);
    }

    // The wait cannot be dismissed with Back.
    public override Action OnBackButtonPressed
    {
        get { return null; }
    }
}
