/*
 * Rain made of a child particle system, a looping sound and a ScreenWater effect on the scene
 * camera. StartEffect activates the object and ramps emission rate, volume and water intensity up
 * over 3 s. StopEffect ramps them down at speed times the normal rate, then stops everything and
 * deactivates the object. _state tracks the phase: 1 rising, -1 falling, 0 steady. The water part
 * is skipped under simple graphics. The sound's mute follows SoundManager every frame.
 */
using UnityEngine;
using Alpha;

public class Rain : MonoBehaviour {

	const float TRANSITION_TIME = 3.0f;
	const int PARTICLE_MIN = 0;
	const int PARTICLE_MAX = 50;
	const float VOLUME_MIN = 0.0f;
	const float VOLUME_MAX = 1.0f;
	const float WATER_MIN = 0.0f;
	const float WATER_MAX = 0.08f;

	AudioSource _sfx;
	ScreenWater _water;

	[HideInInspector]
	public ParticleSystem Particle;

	int _state = 0;	// 0 - ничего не делаем, 1 - начинаем эффект, -1 - заканчиваем эффект
	float _time = 0;
	float _speed = 1.0f;

	void Awake() {
		Particle = gameObject.GetComponentInChildren<ParticleSystem>();
		Particle.transform.position	= new Vector3(DScreen.Center.x - 200.0f, DScreen.Size.y + 200.0f, -1);
		// The emitter is stretched on x to the larger of twice the reference width or the
		// reference height.
		Particle.transform.localScale = new Vector3(Mathf.Max(DScreen.RefSize.x * 2.0f, DScreen.RefSize.y), 1, 1);
		_sfx   = GetComponent<AudioSource>();
		_water = SceneController.Instance.tk2dCamera.GetComponent<ScreenWater>();
	}

	public void SetColor(Color color) {
		var main = Particle.main;
		var c = main.startColor;
		c.color = color;
		main.startColor = c;
	}

	public void SetSfx(AudioClip clip) {
		_sfx.clip = clip;
		_sfx.Play();
	}

	public void StopEffect(float speed = 1.0f) {
		_state = -1;
		// The ramp restarts from zero, so stopping during fade-in jumps emission and volume up to
		// their maximum before they fall.
		_time = 0;
		_speed = speed;
	}

	public void StartEffect() {
		gameObject.SetActive(true);
		_state = 1;
		_time  = 0;
		Particle.Play();
		_sfx.Play();
		if (!Player.Instance.SimpleGraphic) {
			_water.Intens = 0.0f;
			_water.enabled = true;
		}
	}

	void Update () {
		// based on sound manager
		if (SoundManager.Instance.MuteSfx) {
			if (!_sfx.mute) {
				_sfx.mute = true;
			}
		}
		else if (_sfx.mute) {
			_sfx.mute = false;
		}
		
		if (_state == 1) {
			_time += Time.deltaTime;
			if (_time >= TRANSITION_TIME) {
				_sfx.volume = VOLUME_MAX;
				if (!Player.Instance.SimpleGraphic) {
					_water.Intens = WATER_MAX;
				}
				_state = 0;
			}
			else {
				// At 1.5 s the emission rate is 25, the volume 0.5 and the water 0.04.
				float time = (_time / TRANSITION_TIME);
				var emission = Particle.emission;
				var rate = emission.rateOverTime;
				rate.constantMax = Mathf.Lerp(PARTICLE_MIN, PARTICLE_MAX, time);
				emission.rateOverTime = rate;
				_sfx.volume = Mathf.Lerp(VOLUME_MIN, VOLUME_MAX, time);
				if (!Player.Instance.SimpleGraphic) {
					_water.Intens = Mathf.Lerp(WATER_MIN, WATER_MAX, time);
				}
			}
		}
		else if (_state == -1) {
			// A speed of 2 finishes the fade-out in 1.5 s.
			_time += Time.deltaTime * _speed;
			if (_time >= TRANSITION_TIME) {
					Particle.Stop();
				_sfx.Stop();
				_sfx.volume = 0.0f;
				if (!Player.Instance.SimpleGraphic) {
					_water.Intens = 0.0f;
					_water.enabled = false;
				}
				gameObject.SetActive(false);
				_state = 0;
			}
			else {
				float time = (_time / TRANSITION_TIME);
				var emission = Particle.emission;
				var rate = emission.rateOverTime;
				rate.constantMax = Mathf.Lerp(PARTICLE_MAX, PARTICLE_MIN, time);
				emission.rateOverTime = rate;
				_sfx.volume = Mathf.Lerp(VOLUME_MAX, VOLUME_MIN, time);
				if (!Player.Instance.SimpleGraphic) {
					_water.Intens = Mathf.Lerp(WATER_MAX, WATER_MIN, time);
				}
			}
		}
	}
}
