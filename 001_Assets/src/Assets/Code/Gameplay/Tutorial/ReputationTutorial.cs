/*
 * Builds the reputation tutorial as a talk cloud. Four localized hints are stacked in a vertical
 * panel. The second and third hints are each paired in a sub-panel with a short marker text below
 * them. The third hint and its marker are formatted with the gold cross bonus. The panel is passed
 * to TalkCloud.Create, and the returned cloud has already started its entrance animation.
 */
using System;
using UnityEngine;

/// <summary>
/// Subclass of TalkCloud to show reputations tutorial.
/// </summary>
public class ReputationTutorial : TalkCloud
{
    public static TalkCloud Create(GameObject parent, Vector3 localPosition)
    {
        StackPanel panel = new GameObject("Panel").AddComponent<StackPanel>();
        panel.SortingOrder = 3;
        panel.Load();

        // i runs 1 to 4, giving the keys Tutorial.RepHint1 to Tutorial.RepHint4.
        for(int i = 1; i < 5; ++i)
        {
            KText text = new GameObject("Text").AddComponent<KText>();
            text.FontPath = "Fonts/PT_Sans-Regular";
            text.Text = LangLibrary.GetText("Tutorial.RepHint" + i);
            // The hint 3 text is used as a format string, with Help.MoneyFormat as the format
            // provider and the bonus as the argument.
            if(i == 3)
                text.Text = String.Format(Help.MoneyFormat, text.Text, GameConst.GOLD_CROSS_BONUS);
            
            text.Color = Palette.Darkness;
            text.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
            text.VerticalAlignment = TextLabel.VerticalAlignment.Center;
            text.FontSize = 28;
            // Wraps at 65% of the screen width.
            text.MaxWidth = (int) (DScreen.Size.x * 0.65f);
            text.Load();

            if(i == 2)
            {
                // Sub-panels keep Horizontal false, so Sort's two-child branch puts the hint above
                // its marker, centred as a pair.
                StackPanel p = new GameObject("WarningHint").AddComponent<StackPanel>();
                p.Offset = 20;
                p.SortingOrder = 3;
                p.AddChild(text);

                KText text2 = new GameObject("xs").AddComponent<KText>();
                text2.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
                text2.VerticalAlignment = TextLabel.VerticalAlignment.Center;
                text2.FontSize = 30;
                text2.FontPath = "Fonts/Rodchenko";
                text2.Color = Palette.Red;
                text2.Text = String.Empty;
                // The marker is three X characters in red.
                for(int k = 0; k < 3; ++k)
                    text2.Text += "X";
                text2.Load();

                p.AddChild(text2);

                p.Sort();
                panel.AddChild(p);
            }
            else if(i == 3)
            {
                StackPanel p = new GameObject("WarningHint").AddComponent<StackPanel>();
                p.Offset = 20;
                p.SortingOrder = 3;
                p.AddChild(text);

                KText text2 = new GameObject("xs").AddComponent<KText>();
                text2.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
                text2.VerticalAlignment = TextLabel.VerticalAlignment.Center;
                text2.FontSize = 30;
                text2.FontPath = "Fonts/Rodchenko";
                text2.Color = Palette.Green;
                // A green marker showing X equal to the bonus, formatted like hint 3.
                text2.Text = String.Format(Help.MoneyFormat, "X = {0:N0}$", GameConst.GOLD_CROSS_BONUS);
                text2.Load();

                p.AddChild(text2);

                p.Sort();
                panel.AddChild(p);
            }
            else
                panel.AddChild(text);
        }

        // Stacks the four rows using each one's Size, so each sub-panel counts as one block of its
        // combined height.
        panel.Sort();

        TalkCloud cloud = TalkCloud.Create(parent, panel, localPosition, "Atlases/Gameplay/Gameplay", "Cloud", Palette.Cloud, false, false, true, true, tk2dBaseSprite.Anchor.UpperLeft);
        cloud.AnimateIn();

        return cloud;
    }
}
