/*
 * Runs a queued, step-by-step tutorial: a tutor figure with a talk cloud, an optional pointing
 * hand and a voice line. AddStep queues a step and loads it at once if nothing is loaded yet. Each
 * Load builds a new cloud, animates it in, and starts a coroutine that advances after the voice
 * length (or 10 s) plus one second. A tap, the back button or that timer leads to SkipStep, which
 * runs the step's callback and then shows the next queued step after the cloud shrinks, or closes
 * the tutorial when the queue is empty. Once closing, new steps go to a fresh singleton.
 */
using System;
using System.Collections.Generic;
using Alpha;
using UnityEngine;
using Action = System.Action;

public class TutorialControl : KGUI, IBackCatcher {
    /// <summary>
    /// Created lazily by Instance and cleared by AddStep when the current controller is closing.
    /// </summary>
    private static TutorialControl _instance;
    private const int BOTTOM_OFFSET = 250;
    public TalkCloud Cloud;
    private KSprite _man;
    private KSprite _arrow;
    private Action _callBack;
    /// <summary>
    /// Set by Destroy; stops taps from skipping again and sends new steps to a new instance.
    /// </summary>
    private bool _destroying;

    public static TutorialControl Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("Tutor").AddComponent<TutorialControl>();
            }
            return _instance;
        }
    }

    public override int Layer {
        get {
            return gameObject.layer;
        }
        set {
            gameObject.layer = value;
            _man.gameObject.layer = value;
            _arrow.Layer = value;
            Cloud.Layer = value;
        }
    }

    public override void Load() {
        throw new NotSupportedException("Loading TutorialControl without parameters doesn't supported!");
    }

    public void Load(Data data) {
        // Replaces the previous step's callback; SkipStep calls it before loading the next step.
        _callBack = data.CallBack;
        // The man, its collider, the tap gesture and the back-button registration are created once
        // per instance and reused by later steps.
        if (_man == null) {
            _man = new GameObject("Man").AddComponent<KSprite>();
            _man.transform.parent = transform;
            _man.SortingOrder = TalkCloud.ORDER - 1;
            _man.transform.position = new Vector3(DScreen.MaxPoint.x, DScreen.ZeroPoint.y, -5f);
            _man.Load("Atlases/Tutorial/Tutorial", "TutorMan");
            var collider = _man.gameObject.AddComponent<BoxCollider2D>();
            // From the man at the bottom-right corner, this offset shifts the screen-sized box
            // left and up by half the screen, so it covers the whole screen.
            collider.offset = new Vector2(DScreen.Size.x * -0.5f, DScreen.Size.y * 0.5f);
            collider.size = DScreen.Size;
            gameObject.AddComponent<TouchScript.Gestures.PressGesture>().StateChanged += delegate(object sender, TouchScript.Gestures.GestureStateChangeEventArgs e) {
                if (e.State == TouchScript.Gestures.Gesture.GestureState.Ended) {
                    if (!_destroying)
                        Skip();
                }
            };
            BackButtonHelper.Instance.Add(this);
        }
        CreateCloud(data.Text);
        // The first step scales the man and then the cloud in; later steps only animate the new
        // cloud.
        if (!_isLoaded) {
            base.Load();
            AnimateIn();
        } else {
            Cloud.AnimateIn();                
        }
        // A hand is made only when the step asks for one and none exists, so a locked hand from an
        // earlier step stays.
        if (data.Hand != null && TutorialHand.Instance == null) {
            CreateHand(data.Hand.Value, data.FlipHand, data.LockHand);
        }
        if (data.Voice != null) {
            SoundManager.Instance.PlayVoice(data.Voice, 0.5f);
            // The timer waits for the clip length; DestroyAsync adds one more second.
            _destroyCoroutine = DestroyAsync(data.Voice.length);
            StartCoroutine(_destroyCoroutine);
        } else {
            // Without a voice clip, the step advances after 11 seconds.
            _destroyCoroutine = DestroyAsync(10);
            StartCoroutine(_destroyCoroutine);
        }
    }

    public class Data {
        public string Text;
        public AudioClip Voice;
        public Vector3? Hand;
        public bool FlipHand;
        public bool LockHand;
        public Action CallBack;
    }
    public Queue<Data> Steps = new Queue<Data>();

    public void AddStep(string text, AudioClip voice = null, Action callBack = null, Vector3? handTarget = null, bool flipHand = false, bool lockHand = false) {
        if (_destroying) {
            _instance = null;
            // Clearing _instance makes Instance build a new controller, which receives the step
            // instead of the closing one.
            Instance.AddStep(text, voice, callBack, handTarget, flipHand, lockHand);
            return;
        }
        Steps.Enqueue(new Data { Text = text, Voice = voice, Hand = handTarget, FlipHand = flipHand, CallBack = callBack, LockHand = lockHand});
        // Once loaded, further steps wait in the queue for SkipStep.
        if (!_isLoaded) {
            Load(Steps.Dequeue());
        }
    }

    public void CreateCloud(string text) {
        // The cloud sits 5% of screen width in from the right edge and 30 units above the top of
        // the man; it is flipped, centred, without a collider and not thin.
        Cloud = TalkCloud.Create(gameObject, text, new Vector3(DScreen.MaxPoint.x - DScreen.Size.x * 0.05f, _man.transform.position.y + _man.Size.y + 30f, -5f), true, true, false, false);
        Cloud.Layer = Layer;
        _arrow = new GameObject("Arrow").AddComponent<KSprite>();
        _arrow.transform.parent = Cloud.transform;
        _arrow.gameObject.layer = Layer;
        _arrow.transform.localScale = new Vector3(1, 1, 1);
        _arrow.SortingOrder = TalkCloud.ORDER - 1;
        // The arrow is a child of the cloud, so it scales and is destroyed with it.
        _arrow.transform.localPosition = new Vector3(-150, 0, -4);
        _arrow.Color = Palette.Cloud;
        _arrow.Load("Atlases/Tutorial/Tutorial", "Arrow");
    }

    public TutorialHand CreateHand(Vector3 position, bool flip = false, bool locked = false) {
        if (TutorialHand.Instance != null) {
            return null;
        }
        var hand = new GameObject("Hand").AddComponent<TutorialHand>();
        hand.Load(position, flip);
        hand.Locked = locked;
        return hand;
    }

    public void AnimateIn() {
        // Both start at zero scale; the cloud grows only after the man's animation ends.
        _man.transform.localScale = new Vector3(0, 0, 0);
        Cloud.transform.localScale = new Vector3(0, 0, 0);

        _man.RunAction(new ActionSequence(
        new ActionEaseElasticOut(new ActionScaleTo(new Vector3(1, 1, 1), 0.5f, Axes.All)),
        new ActionCallFunc(delegate(IActionTarget fu) {
            if (Cloud != null) {
                Cloud.AnimateIn();
            }
        })));
    }

    public void Destroy() {
        _destroying = true;
        BackButtonHelper.Instance.Free(this);
        // Exit order: the cloud shrinks, then after 0.3 s the man shrinks, then the whole
        // controller GameObject is destroyed.
        Cloud.Destroy(delegate {
            _man.RunAction(new ActionSequence(
            new ActionDelay(0.3f),
            new ActionEaseElasticIn(new ActionScaleTo(new Vector3(0, 0, 0), 0.5f, Axes.All)),
            new ActionCallFunc(delegate(IActionTarget fu) {
                Destroy(gameObject);
            })));
        });
    }

    public void Skip() {
        // Stopping the pending timer keeps it from skipping a second time after a manual skip.
        if (_destroyCoroutine != null) {
            StopCoroutine(_destroyCoroutine);
            _destroyCoroutine = null;
        }
        SkipStep();
    }

    private void SkipStep() {
        SoundManager.Instance.StopVoice();
        // With no steps left, the callback runs at once and the tutorial closes.
        if (Steps.Count == 0) {
            if (_callBack != null) {
                _callBack();
                _callBack = null;
            }
            Destroy();
        } else {
            // An unlocked hand is removed between steps; a locked one carries into the next step.
            if (TutorialHand.Instance != null && !TutorialHand.Instance.Locked) {
                TutorialHand.Instance.Destroy();
            }
            // The callback and the next Load run one second after the cloud finishes shrinking.
            Cloud.Destroy(delegate {
                if (_callBack != null) {
                    _callBack();
                    _callBack = null;
                }
                Load(Steps.Dequeue());
            }, 1);
        }
    }

    System.Collections.IEnumerator _destroyCoroutine;
    System.Collections.IEnumerator DestroyAsync(float delay) {
        yield return new WaitForSeconds(delay + 1);
        SkipStep();
    }

    public Action OnBackButtonPressed {
        get {
            return delegate {
                Skip();
            };
        }
    }
}
