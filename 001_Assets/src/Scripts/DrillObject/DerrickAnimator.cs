/*
 * Animates the child "Rotor" and "Bucket" sprites in 4 s loops. The rotor swings between 25 and
 * -10 degrees, and the bucket stretches to 1.8 height and back. StopAnimation only sets a flag.
 * The rotor loop checks it after each swing, then eases both parts back to rest over 2 s. A stop
 * can therefore take up to about 6 s.
 */
using UnityEngine;
using Alpha;

public class DerrickAnimator : MonoBehaviour {

	tk2dSprite _rotor;
	tk2dSprite _bucket;
	ActionTk2dBaseSpriteTarget _rotorTarget;
	ActionTk2dBaseSpriteTarget _bucketTarget;
	bool _stop = false;

	void Awake() {
		_rotor      = transform.Find("Rotor" ).GetComponent<tk2dSprite>();
		_bucket     = transform.Find("Bucket").GetComponent<tk2dSprite>();
		_rotorTarget  = new ActionTk2dBaseSpriteTarget(_rotor , false, true);
		_bucketTarget = new ActionTk2dBaseSpriteTarget(_bucket, false, true);
	}

	void OnDestroy() {
		_rotorTarget.StopAllActions();
		_bucketTarget.StopAllActions();
	}

	public void StartAnimation() {
		_rotorTarget.RunAction(new ActionRepeatForever(new ActionSequence(
			new ActionEaseSinInOut( new ActionRotateTo(new Vector3( 0, 0, 25.0f), 2 )),
			new ActionEaseSinInOut( new ActionRotateTo(new Vector3( 0, 0, -10.0f), 2 )),
			new ActionCallFunc(
				delegate(IActionTarget arg) {
					if (!_stop) return;
					// The flag is cleared so a later StartAnimation can loop again.
					_stop = false;
				
					_rotorTarget.StopAllActions();
					_rotorTarget.RunAction(new ActionEaseSinInOut( new ActionRotateTo(new Vector3(0, 0, 0), 2)));
					_bucketTarget.StopAllActions();
					_bucketTarget.RunAction(new ActionScaleTo(new Vector3(1, 1, 1), 2, Axes.All));
				}
			)
		)));

		_bucketTarget.RunAction(new ActionRepeatForever(new ActionSequence(
			new ActionScaleTo(new Vector3(1, 1.8f, 1), 2, Axes.All),
			new ActionScaleTo(new Vector3(1, 1, 1), 2, Axes.All)
		))); 
	}

	public void StopAnimation() { _stop = true; }
}
