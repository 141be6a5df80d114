/*
 * Effect of bomb shadows drifting diagonally across the screen. Awake pre-builds a pool of five
 * invisible bomb sprites and sizes the effect to the screen. While EmissionEnabled is true, Update
 * tries to spawn a bomb every EmissionTime seconds at a random x. Each spawned bomb moves by
 * _actionOffset over Duration and then goes back to the pool. Turning emission off fades the
 * current bombs out and drops them from tracking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Alpha;

public class FallingBombsEffect : KGUI {
	private float _emissionTimer = 0;
	private bool _emissionEnabled;
	private Vector3 _actionOffset;
	private Queue<KSprite> _pool = new Queue<KSprite>();
	private List<KSprite> _spawned = new List<KSprite>();

	public float EmissionTime = 0.5f;
	public float Duration = 15.0f;
	public Vector2 BombSize;
	public float EmissionWidth;
	
	void Awake() {
		KSprite bomb = null;
		// формируем пул
		for (var i = 0; i < 5; i++) {
			bomb = CreateBomb();
			_pool.Enqueue(bomb);
		}
		BombSize = bomb.Size;
		_size = DScreen.Size;
		// Both axes move by screen height plus bomb height, giving a 45-degree path down and to
		// the left.
		_actionOffset = new Vector3(-_size.y - BombSize.y, -_size.y - BombSize.y, 0);
		// The width covers screen width plus height, so bombs starting off the right edge still
		// cross the screen. For 1920x1080, x ranges from -1500 to 1499.
		EmissionWidth = _size.x + _size.y;
	}

	public override Color Color {
		get { return base.Color; }
		set {
			base.Color = value;
			for (var i = 0; i < _spawned.Count; i++)
				_spawned[i].Color = value;
		}
	}
	
	public bool EmissionEnabled {
		get {
			return _emissionEnabled;
		}
		set {
			if (_emissionEnabled == value)
				return;
			_emissionEnabled = value;
			if (!_emissionEnabled) {
				for (var i = 0; i < _spawned.Count; i++)
					_spawned[i].RunAction(new ActionOpacityTo(0, 0.5f));
				// Faded bombs still finish their path and ReturnBomb pools them. They are just no
				// longer recoloured or checked for overlap.
				_spawned.Clear();
			}
		}
	}

	bool GetRandomPosition(out Vector3 pos) {
		pos = Vector3.zero;
		pos.y = -BombSize.y*0.5f;
		var isOk = false;
		// делаем 3 попытки определить позицию, чтобы не пересекалась
		for (var i = 0; !isOk && i < 3; i++) {
			pos.x = (-EmissionWidth*0.5f) + Help.Random.Next(0, (int)EmissionWidth);
			isOk = true;
			for (var j = 0; isOk && j < _spawned.Count; j++) {
				var p = (Vector2)_spawned[j].Position;
				// A position is rejected only if it is within one bomb size on both axes. After
				// three failed tries, SpawnBomb returns null and nothing spawns.
				isOk =  (Mathf.Abs(p.x - pos.x) >= BombSize.x) || (Mathf.Abs(p.y - pos.y) >= BombSize.y);
			}
		}
		if (!isOk)
			pos = Vector3.zero;
		return isOk;
	}

	
	KSprite CreateBomb() {
		var bomb = new GameObject("bomb").AddComponent<KSprite>();
		bomb.Load("Atlases/Gameplay/Gameplay", "BombShadow");
		bomb.Sprite.scale = new Vector3(2, 2, 2);
		bomb.ActionsLocalMode = true;
		bomb.transform.parent = transform;
		// Idle bombs keep the effect colour at zero opacity.
		bomb.Color = Color.SetOpacity(0);
		return bomb;
	}

	
	KSprite GetBomb() {
		return _pool.Count > 0 ? _pool.Dequeue() : CreateBomb();
	}

	KSprite SpawnBomb() {
		Vector3 pos;
		if (!GetRandomPosition( out pos))
			return null;
		
		var bomb = GetBomb();
		bomb.Color = Color;
		bomb.Position = pos;
		_spawned.Add(bomb);
		bomb.gameObject.SetActive(true);
		bomb.RunAction(
			new ActionSequence(
				new ActionPositionTo(pos + _actionOffset, Duration),
				new ActionCallFunc(
					delegate( IActionTarget target ) {
						ReturnBomb(bomb);
					}
				)
			)
		);
		return bomb;
	}
	
	void ReturnBomb(KSprite bomb) {
		bomb.Color = Color.SetOpacity(0);
		bomb.gameObject.SetActive(false);
		_spawned.Remove(bomb);
		_pool.Enqueue(bomb);
	}
	
	void Update () {
		// генерируем новые "бомбы"
		if (!_emissionEnabled)
			return;
		_emissionTimer += Time.deltaTime;
		if (_emissionTimer < EmissionTime)
			return;
		
		// The timer resets even when a spawn fails, so the next attempt waits a full interval.
		_emissionTimer = 0;
		SpawnBomb();
	}
}
