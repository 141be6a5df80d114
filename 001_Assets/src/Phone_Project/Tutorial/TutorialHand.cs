/*
 * A bobbing pointer sprite tracked through a single static Instance, which is set on Awake and
 * cleared by Destroy or OnDestroy. Load places it, scales it in elastically, then loops a 20-unit
 * move down and back every 0.5 s each way, or up first when flip mirrors the sprite vertically.
 * Locked lets TutorialControl keep it across steps.
 */
using System;
using Alpha;
using UnityEngine;

public class TutorialHand : KSprite {
    public static TutorialHand Instance;
    public bool Locked;

    void Awake() {
        Instance = this;
    }

    public override void Load() {
        throw new NotSupportedException("Loading TutorialControl without parameters doesn't supported!");
    }

    public void Load(Vector3 position, bool flip = false) {
        SortingOrder = TalkCloud.ORDER - 1;
        transform.localPosition = position;
        base.Load("Atlases/Tutorial/Tutorial", "Hand");
        transform.localScale = new Vector3(0, 0, 0);
        Sprite.FlipY = flip;
        RunAction(new ActionSequence(
        new ActionEaseElasticOut(new ActionScaleTo(new Vector3(1, 1, 1), 0.5f, Axes.All)),
        new ActionCallFunc(delegate {
            RunAction(new ActionRepeatForever(new ActionSequence(new ActionEaseExponentialOut(new ActionPositionBy(0, flip ? 20 : -20, 0, 0.5f)), new ActionEaseExponentialIn(new ActionPositionBy(0, flip ? -20 : 20, 0, 0.5f)))));
        })));
    }

    public void Destroy() {
        Animations.DestroyHand(this);
        Instance = null;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Instance = null;
    }
}
