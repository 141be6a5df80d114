/*
 * Shows a full-screen quest-completed splash: a purple overlay, the reward number with a caption,
 * and one coin sprite per reward unit. Load(reward) creates everything hidden and scatters the
 * coins at random around the screen. Show then flies each coin from a start point out to its
 * scattered spot and on to a target. It also fades the whole splash in and out, destroys it and
 * finally invokes the callback. Load must run before Show or the Color setter, since both touch
 * the children it creates.
 */
using System;
using Alpha;
using UnityEngine;
using UnityEngine.Analytics;
using Action = System.Action;

public class QuestControlSplash : KGUI
{
    private RectMesh _back;

    private KSprite[] _coins;

    private KText _rewardValue;

    private KText _rewardText;

    private int _reward;

    public QuestControlSplash()
    {
    }

    public override void Load()
    {
        Load(0);
    }

    /// <summary>
    /// Reward must be non-negative because it sizes the coin array; 0 yields a splash with no
    /// coins.
    /// </summary>
    public void Load(int reward)
    {
        base.Load();

        _reward = reward;

        _back = new GameObject("back").AddComponent<RectMesh>();
        // Built fully transparent; the Color override later raises it to 80% of the splash alpha.
        _back.Build(DScreen.Size, new Color32(50, 26, 80, 0));
        _back.transform.parent = transform;
        _back.transform.localPosition = Vector3.zero;

        // Half-extents of the screen minus a 30-unit margin bound the random coin positions.
        int IntX = (int)(DScreen.Size.x * 0.5f - 30);
        int IntY = (int)(DScreen.Size.y * 0.5f - 30);

        _coins = new KSprite[_reward];

        for (int i = 0; i < _reward; i++)
        {
            KSprite sprite = new GameObject("coin").AddComponent<KSprite>();
            sprite.transform.parent = transform;
            sprite.Load("Atlases/Gameplay/Gameplay", "CoinsIcon");
            sprite.Color = Palette.WhiteTransparent;
            
            Vector3 coinPosition;
            // Rejects points inside the central 400x200 box kept for the texts and retries until
            // one falls outside. The margin-reduced half-extents must reach past 200 or 100 for
            // any point to qualify.
            do
            {
                coinPosition = new Vector3(Help.Random.Next(-IntX, IntX), Help.Random.Next(-IntY, IntY), -1.1f);
            } while (coinPosition.x > -200 && coinPosition.x < 200 && coinPosition.y > -100 && coinPosition.y < 100);

            sprite.transform.localPosition = coinPosition;

            _coins[i] = sprite;
        }

        GameObject valueObj = new GameObject("value");

        _rewardValue = valueObj.AddComponent<KText>();
        _rewardValue.transform.parent = transform;
        _rewardValue.transform.localPosition = new Vector3(0, 30, -0.1f);
        _rewardValue.FontPath = "Fonts/Rodchenko";
        _rewardValue.FontSize = 80;
        _rewardValue.Color = Help.SetOpacity(Palette.TextGold, 0);
        _rewardValue.Text = _reward.ToString();

        _rewardText = new GameObject("value").AddComponent<KText>();
        _rewardText.transform.parent = transform;
        _rewardText.transform.localPosition = new Vector3(0, -40, -0.1f);
        _rewardText.FontPath = "Fonts/Rodchenko";
        _rewardText.FontSize = 30;
        _rewardText.Color = Palette.WhiteTransparent;
        _rewardText.Text = LangLibrary.GetText("QuestControl.QuestCompleted").ToUpper();
    }

    public void Show(Vector3 from, Vector3 to, Action callback)
    {
        from.z = (transform.position.z - 1.1f);
        to.z = from.z;

        for (int i = 0; i < _coins.Length; i++)
        {
            KSprite sprite = _coins[i];
            // Captures the scattered world position before the sprite is moved to from; it becomes
            // the target of the outward move.
            Vector3 toPosition = sprite.transform.position;
            // Each coin leaves for the bar 0.01 s after the previous one.
            float delay = 0.5f + i * 0.01f;

            // The sound plays once, from the first coin, one second in.
            if (i == 0)
            {
                sprite.RunAction(new ActionSequence(
                    new ActionDelay(1),
                    new ActionCallFunc(fu =>
                    {
                        SoundManager.Instance.PlaySfx("Audio/SFX/money_puff", false);
                    })
                ));
            }

            sprite.transform.position = from;
            // World-space actions, because from and toPosition are world positions.
            sprite.ActionsLocalMode = false;
            sprite.RunAction(new ActionSequence(
                new ActionEaseExponentialOut(new ActionUnion(
                    new ActionOpacityTo(1, 0.2f),
                    new ActionRotateTo(new Vector3(0, 0, Help.Random.Next(-180, 180)), 0.2f),
                    new ActionPositionTo(toPosition, 0.5f)
                )),
                new ActionCallFunc(fu =>
                {
                    Animations.FlyToBar(sprite, to, delay);
                })
            ));
        }

        // Starts the whole splash invisible, fades it in over 0.5 s, then holds 0.7 s plus 0.01 s
        // per coin to cover the coin stagger before fading out. Example: reward 20 holds 0.9 s.
        // The callback runs after the destroy step of the sequence.
        Color = Palette.WhiteTransparent;
        RunAction(new ActionSequence(
            new ActionEaseExponentialOut(new ActionOpacityTo(1, 0.5f)),
            new ActionDelay(0.7f + _reward * 0.01f),
            new ActionEaseExponentialIn(new ActionOpacityTo(0, 0.5f)),
            new ActionDestroy(gameObject),
            new ActionCallFunc(t =>
            {
                if (callback!=null)
                {
                    callback();
                }
            })
        ));
    }

    /// <summary>
    /// Carries alpha to the children: the overlay gets 80% and the texts get the full value. Coins
    /// are animated separately and are left alone.
    /// </summary>
    public override Color Color
    {
        get { return base.Color; }
        set
        {
            base.Color = value;
            _back.Color = Help.SetOpacity(_back.Color, value.a * 0.8f);
            _rewardText.Color = Help.SetOpacity(_rewardText.Color, value.a);
            _rewardValue.Color = Help.SetOpacity(_rewardValue.Color, value.a);
        }
    }
}
