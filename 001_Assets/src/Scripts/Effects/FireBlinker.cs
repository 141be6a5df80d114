using System;
using UnityEngine;
using Alpha;

[RequireComponent(typeof(tk2dSprite))]
/// <summary>
/// Мигает.
/// </summary>
public class FireBlinker : MonoBehaviour {
	private const float PASSIVE_GLOW	= 0.3f;
	// ссылка на компонент спрайта
	tk2dSprite _sprite;
	// таймер до смены состояния автомата
	float _timer;
	// вормя состояния
	float _time;
	// насыщенность при окончательном вспыхивании
	float _opacityTarget;
	// вспыхивает?
	bool _up;
	// выключить
	[HideInInspector]
	bool _disabled;

	/// <summary>
	/// Выключить (спрайт исчезнет), при обратном включении спрйат вернется, а процесс выключения сможет быть перенастроен
	/// </summary>
	public bool Disabled {
		get {
			return _disabled;
		}
		set {
			// Disabling fades from the current opacity to 0 over 0.5 s, after which Update idles.
			// Enabling starts a new flare from the passive glow.
			if (value) {
				_opacityTarget = _sprite.color.a;
				_time = _timer = 0.5f;
			}
			else
				GenerateNewIteration();
			_disabled = value;
		}
	}

	void Awake () {
		_sprite = gameObject.GetComponent<tk2dSprite>();
		if (_sprite == null)
			Destroy(gameObject);
		_sprite.color = _sprite.color.SetOpacity(PASSIVE_GLOW);
		GenerateNewIteration();
		
	}
	
	void Update () {
		if (_timer <= 0.0f) {
			if (Disabled)
				return;
			if (_up)
				SetUpFading();
			else
				GenerateNewIteration();
		}
		else {
			// (_time - _timer) / _time runs from 0 to 1 over the phase.
			if (Disabled)
				_sprite.color = _sprite.color.SetOpacity(Mathf.Lerp(_opacityTarget, 0, (_time - _timer) / _time));
			else
			if (_up)
				_sprite.color = _sprite.color.SetOpacity(Mathf.Lerp(PASSIVE_GLOW, _opacityTarget, (_time - _timer) / _time));
			else
				_sprite.color = _sprite.color.SetOpacity(Mathf.Lerp(_opacityTarget, PASSIVE_GLOW, (_time - _timer) / _time));
			_timer -= Time.deltaTime;
		}
	}

	void SetUpFading() {
		_up = false;
		_time = _timer = (float) Help.Random.NextDouble() * 0.6f + 0.4f;
	}

	void GenerateNewIteration() {
		_up = true;
		_opacityTarget = (float) Help.Random.NextDouble() * 0.5f + 0.5f;
		_time = _timer = (float) Help.Random.NextDouble() + 1;
	}
}
