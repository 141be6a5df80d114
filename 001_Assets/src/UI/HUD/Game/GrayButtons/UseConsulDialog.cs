/*
 * Builds a white body text wrapped at 80% of the reference width and shows it in an Ask popup with
 * the consul title and icon. The Yes button is then relabelled, and callBack receives the dialog
 * result.
 */
using UnityEngine;

public static class UseConsulDialog
{
    public static PopupDialog Show(DialogHandler callBack)
    {
        KText text = new GameObject("Text").AddComponent<KText>();
        text.Color = Color.white;
        text.FontPath = "Fonts/PT_Sans-Regular";
        text.FontSize = 30;
        text.Text = LangLibrary.GetText("Consul.UseText");
        text.MaxWidth = DScreen.RefSize.x * 0.8f;
        text.Load();

        PopupDialog result = PopupDialog.Show(PopupDialog.MessageMode.Ask, text, LangLibrary.GetText("Consul.Title"), "ConsulIcon",
            Color.white, Color.white, 0, PopupDialog.HeaderStyle.Left, Palette.DialogBack, 0, callBack);
        result.YesButton.Text = LangLibrary.GetText("Message.Yes");
        return result;
    }
}
