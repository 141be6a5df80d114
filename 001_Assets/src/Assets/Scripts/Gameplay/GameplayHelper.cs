/*
 * Static entry points that move GameSession.Current between states and open dialogs through the
 * scene's dialog pool. Each event dialog writes its state into the session before it opens. Its
 * close callback then applies the outcome, such as counters, war start, cataclysm effect or next
 * turn, and usually builds a report under Gameplay. The remaining helpers create short-lived
 * effects: floating money text, screen flash, mist, confetti and gem glow. Several of these run
 * action sequences that end by destroying their own object.
 */
using System.Collections.Generic;
using Alpha;
using UnityEngine;
using Action = System.Action;

// The game flow between the screens: a new session, the end of a game on the result screen,
// the event dialogs (passion, war, cataclysm, war victory) with what follows each, and the effects the dialogs ask for.
public static class GameplayHelper
{
    public const int HelpLayer = Dialog.LAYER;

    // What granting (or refusing) a faction's passion adds to (or takes from) its reputation.
    private const int PASSION_REPUTATION = 2;

    public static readonly Vector2 ReportCrossSize = new Vector2(32f, 32f);

    // A player who never had VIP is offered the weekly subscription with its trial.
    public static bool HaveActiveTrial
    {
        // DateTime.MinValue is default(DateTime), so a value that was never assigned counts here
        // as no VIP ever.
        get { return Player.Instance.LastVipReward == System.DateTime.MinValue; }
    }

    /// <summary>
    /// With save false, the new session exists only in memory until something calls Save on it.
    /// </summary>
    public static void ResetGame(bool save)
    {
        GameSession.Current = new GameSession();
        AchievementProgress.ResetSessionAchievements();

        if (save)
            GameSession.Current.Save();
    }

    // The current screen gives way to the result screen, as a restored Result state shows it (Gameplay.LoadSave).
    public static void EndGame()
    {
        var gameplay = Gameplay.Instance;
        // The as-cast gives null when there is no root or the root is not a Component; in that
        // case nothing is destroyed.
        var root = gameplay.RootControl as Component;
        if (root != null)
            Object.Destroy(root.gameObject);

        // The cataclysm effect, the HUD and any ads plane are cleared before the result screen is
        // built under Gameplay.
        gameplay.StopCataclysmEffect();
        gameplay.HideGui();
        gameplay.DestroyAdsPlane();

        var result = new GameObject("ResultControl").AddComponent<ResultControl>();
        result.transform.parent = gameplay.transform;
        result.Load();
    }

    public static void ShowPassionDialog(Faction faction, int who = -1)
    {
        // A negative who means one is picked with Help.Random.Next(5).
        if (who < 0)
            who = Help.Random.Next(5);

        GameSession.Current.State = GameSession.States.Passion;
        GameSession.Current.AddValue("Faction", faction.Id);
        GameSession.Current.AddValue("Who", who);

        ShowDialog(Dialogs.PopularPassionDialog(faction, res =>
        {
            // Any result other than Positive counts as declined, and that includes a dismissal.
            var accepted = res == DialogResult.Positive;
            if (accepted)
                Player.Instance.PopularPassionsAccepted++;
            else
                Player.Instance.PopularPassionsDeclined++;

            // There is one reputation entry per faction, all zero except the chosen one. For
            // faction 1 of 4, accepting gives [0,2,0,0] and declining gives [0,-2,0,0]; the answer
            // goes to the report.
            var answer = new Answer { Reputation = new int[GameSession.Current.Factions.Length] };
            answer.Reputation[faction.Id] = accepted ? PASSION_REPUTATION : -PASSION_REPUTATION;
            CreateReport().LoadPassion(faction, answer, accepted);
        }, who));
    }

    public static void ShowWarDialog()
    {
        GameSession.Current.State = GameSession.States.War;
        // The result is not read: any close starts the war and then switches the music.
        ShowDialog(Dialogs.StartWarDialog(res =>
        {
            Gameplay.Instance.StartWar();
            Gameplay.Instance.UpdateMusic();
        }));
    }

    public static void ShowCataclysmDialog()
    {
        GameSession.Current.State = GameSession.States.Cataclysm;
        var cataclysm = GameSession.Current.Disasters.Cataclysm;
        // Any subtype other than Plague takes the cataclysm branch for dialog, effect and report.
        var isPlague = cataclysm.SubType == Disaster.SubTypes.Plague;

        DialogHandler onClose = res =>
        {
            // The cataclysm becomes active only when its dialog closes, not when the dialog is
            // shown.
            cataclysm.IsActive = true;
            Gameplay.Instance.StartCataclysmEffect(isPlague);
            Gameplay.Instance.UpdateMusic();

            if (isPlague)
                CreateReport().LoadPlague();
            else
            {
                if (GameSession.Current.OilLastPayment >= 0)
                    Gameplay.Instance.OilButton.DestroyDerricks();
                CreateReport().LoadCataclysm();
            }
        };
        ShowDialog(isPlague ? Dialogs.PlagueDialog(onClose) : Dialogs.CataclysmDialog(onClose));
    }

    // The war has ended this turn (Gameplay.EndWar); the turn then goes on as a restored Splash state does.
    public static void ShowWarVictoryDialog()
    {
        GameSession.Current.State = GameSession.States.WarVictory;
        ShowDialog(Dialogs.WarVictoryDialog(res =>
        {
            GameSession.Current.State = GameSession.States.Splash;
            Gameplay.Instance.StartNextTurn(true);
        }));
    }

    public static void ShowCompactVipDialog(bool fullscreen)
    {
        // The dialog is offered only to a player who is not VIP and never had VIP, and it is given
        // no handler.
        if (!Player.Instance.Vip && HaveActiveTrial)
            ShowDialog(Dialogs.VipSubscription(null, true, fullscreen));
    }

    // The result screen shows the mark of the last answer that had one.
    public static void SaveMark(string mark)
    {
        if (!string.IsNullOrEmpty(mark))
            GameSession.Current.Mark = mark;
    }

    public static void ApplyReputation(int[] changes)
    {
        // changes is indexed like Factions. Given [2,-1], faction 0 gains 2 and faction 1 loses 1.
        // A shorter array leaves later factions unchanged, and a longer one runs past Factions and
        // throws.
        for (var i = 0; i < changes.Length; i++)
            GameSession.Current.Factions[i].Reputation += changes[i];
    }

    public static void ShowMoneyBonus(int value, Transform parent, Vector3 position,
        TextLabel.VerticalAlignment vertical = TextLabel.VerticalAlignment.Center,
        TextLabel.HorizontalAlignment horizontal = TextLabel.HorizontalAlignment.Center)
    {
        var label = new GameObject("MoneyBonus").AddComponent<KText>();
        label.transform.parent = parent;
        label.transform.position = position;
        label.FontPath = "Fonts/PT_Sans-Regular";
        label.FontSize = 36;
        // Negative amounts show red; zero and positive amounts show green.
        label.Color = value < 0 ? Palette.Red : Palette.GreenLight;
        label.VerticalAlignment = vertical;
        label.HorizontalAlignment = horizontal;
        // Only positive values get a plus prefix; zero and negative values get none here.
        label.Text = (value > 0 ? "+" : string.Empty) + Help.FormatMoney(value);
        label.Load();
        // The label rises 60 while fading to zero opacity over the same 1.5 seconds, then destroys
        // its game object.
        label.RunAction(new ActionSequence(
            new ActionUnion(new ActionPositionBy(0, 60, 0, 1.5f), new ActionOpacityTo(0, 1.5f)),
            new ActionDestroy(label.gameObject)));
    }

    public static WaitingControl CreateWaitingControl(Transform parent)
    {
        var waiting = new GameObject("WaitingControl").AddComponent<WaitingControl>();
        waiting.transform.parent = parent;
        waiting.transform.localPosition = new Vector3(0, 0, -5);
        waiting.Layer = Dialog.LAYER;
        // The width is 80% of the reference width; with a 720 reference that gives 576 by 400.
        waiting.Size = new Vector2(DScreen.RefSize.x * 0.8f, 400);
        waiting.Load();
        return waiting;
    }

    public static void CreateGemsGlow(KSprite gems)
    {
        var glow = new GameObject("GemsGlow").AddComponent<KSprite>();
        glow.transform.parent = gems.transform;
        glow.transform.localPosition = new Vector3(0, 0, 0.1f);
        // Sharing the gems' layer and sorting order keeps the glow drawn together with them.
        glow.gameObject.layer = gems.gameObject.layer;
        glow.SortingOrder = gems.SortingOrder;
        glow.Color = Palette.VipYellow;
        glow.Load("Atlases/Gameplay/Gameplay", "Glow");
        // Pulses without end, scaling to 1.2 and back to 1, one second each way.
        glow.RunAction(new ActionRepeatForever(new ActionSequence(
            new ActionScaleTo(1.2f, 1f, Axes.All),
            new ActionScaleTo(1f, 1f, Axes.All))));
    }

    public static Confetti ExplodeConfetti(float delay)
    {
        // The prefab is loaded from Resources on every call, and each call spawns a new instance
        // at the top centre of the screen.
        var confetti = Object.Instantiate(Resources.Load<Confetti>("Particles/Confetti"));
        confetti.transform.position = new Vector3(DScreen.Center.x, DScreen.MaxPoint.y, -20);
        confetti.Explode(delay);
        return confetti;
    }

    public static ShurikenMesh ScreenFlash(Color color)
    {
        var flash = CreateMesh("ScreenFlash", color, -20);
        // The flash starts at the given colour's opacity, fades to zero in 0.7 seconds, then
        // destroys itself.
        flash.RunAction(new ActionSequence(new ActionOpacityTo(0, 0.7f), new ActionDestroy(flash.gameObject)));
        return flash;
    }

    // The mist fades in; the callback runs once it is there.
    public static ShurikenMesh GenerateMist(Color color, Action onGenerated)
    {
        // SetOpacity(0) keeps the hue but starts the mist invisible; the fade then climbs to the
        // alpha of the colour passed in.
        var mist = CreateMesh("Mist", color.SetOpacity(0), -8);
        mist.RunAction(new ActionSequence(new ActionOpacityTo(color.a, 2f), new ActionCallFunc(t => onGenerated())));
        return mist;
    }

    public static void DispelMist(ShurikenMesh mist, float speed)
    {
        // The fade lasts 2 / speed seconds, so speed 1 gives 2 seconds and speed 4 gives 0.5.
        // Float division by a speed of 0 gives infinity.
        mist.RunAction(new ActionSequence(new ActionOpacityTo(0, 2f / speed), new ActionDestroy(mist.gameObject)));
    }

    public static void SendResultAnalytiics(string action)
    {
        UnityEngine.Analytics.Analytics.CustomEvent("game_result", new Dictionary<string, object>
        {
            { "action", action },
            { "turns", AnalyticsRound(GameSession.Current.Turns) }
        });
    }

    // Amounts are sent to analytics rounded to tens, so that they group.
    public static int AnalyticsRound(int value)
    {
        // Values below 10, negatives included, pass unchanged. Larger values round half up to
        // tens: 14 becomes 10, 15 becomes 20 and 99 becomes 100.
        return value < 10 ? value : (value + 5) / 10 * 10;
    }

    private static ShurikenMesh CreateMesh(string name, Color color, float z)
    {
        var mesh = new GameObject(name).AddComponent<ShurikenMesh>();
        // The mesh has no parent and sits at the screen centre at the given depth; callers add
        // their own actions.
        mesh.transform.position = new Vector3(DScreen.Center.x, DScreen.Center.y, z);
        mesh.Color = color;
        return mesh;
    }

    private static ReportControl CreateReport()
    {
        // The report is parented to Gameplay, and the caller chooses which Load method fills it.
        var report = new GameObject("Report").AddComponent<ReportControl>();
        report.transform.parent = Gameplay.Instance.transform;
        return report;
    }

    private static void ShowDialog(Dialog dialog)
    {
        SceneController.Instance.DialogsPool.ShowDialog(dialog);
    }
}
