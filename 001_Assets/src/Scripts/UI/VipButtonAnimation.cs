/*
 * Periodic shine on a button. After FirstDelay, and then every RepeatTime seconds while Autoplay
 * is on, Play bounces the button and sweeps Reflection from x -145 to 145. Start runs only once,
 * guarded by _loaded, and destroys the object if Reflection is unset. Layer and Order apply to
 * both Reflection and Mask.
 */
using UnityEngine;
using Alpha;

public class VipButtonAnimation : MonoBehaviour {

	public float RepeatTime = 5;
	public float FirstDelay = 1;
	public SpriteRenderer Reflection;
	public SpriteMask Mask;
	
	ActionSpriteRendererTarget _reflectionTarget;
	ActionTransformTarget _transformTarget;
	
	float _timer;
	bool _loaded;

	public bool Autoplay { get; set; }

	public int Layer {
		get { return Reflection.gameObject.layer; }
		set {
			Reflection.gameObject.layer = value;
			Mask.gameObject.layer = value;
		}
	}

	public int Order {
		get { return Reflection.sortingOrder; }
		set {
			Reflection.sortingOrder = value;
			Mask.sortingOrder = value;
		}
	}

	public void Start() {
		if (_loaded)
			return;
		_loaded = true;

		if (Reflection == null) {
			Destroy(gameObject);
			return;
		}
		// Autoplay is switched on here, so setting it false before Start has no lasting effect.
		Autoplay = true;
		_timer = FirstDelay;
		_reflectionTarget = new ActionSpriteRendererTarget(Reflection, true);
		_transformTarget = new ActionTransformTarget(transform, true);
		Reflection.gameObject.SetActive(false);
	}

	void Update () {
		if (!Autoplay)
			return;

		if (_timer <= 0.0f) {
			Play();
			_timer = RepeatTime;
		}
		else {
			_timer -= Time.deltaTime;
		}
	}

	public void Play() {
		Reflection.gameObject.SetActive(true);
		Reflection.transform.localPosition = new Vector3(-145, 0, -0.1f);
		Animations.BounceOuter(_transformTarget, false);
		_reflectionTarget.RunAction(new ActionSequence(
			new ActionDelay(0.3f),
			new ActionEaseExponentialOut(
				new ActionPositionTo(145, 0, -0.1f, 0.7f)
			)
		));
	}

	void OnDestroy() {
		if (_reflectionTarget != null)
			_reflectionTarget.StopAllActions();
		if (_transformTarget != null)
			_transformTarget.StopAllActions();
	}

}
