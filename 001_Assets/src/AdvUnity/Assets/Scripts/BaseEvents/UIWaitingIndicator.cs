/*
 * Shows a row of dots that hop one after another as a waiting indicator. Awake loads the dot
 * sprite and makes a copy with a centred pivot and one pixel per unit. Start spawns DotsCount
 * child SpriteRenderers 22 units apart and gives each a looping hop that starts 0.1 s later than
 * the one before. Color, SortingOrder and LayerId store the value and push it to any dots already
 * built, so values set before Start are picked up when Start reads _color, _sortingOrder and the
 * layer. OnDestroy stops the dot actions and destroys the sprite copy.
 */
using UnityEngine;
using Alpha;

public class UIWaitingIndicator : ActionObject {
	private Sprite _dotSprite;
	private ActionSpriteRendererTarget[] _dots;
	private int _sortingOrder;

	public int DotsCount = 3;

	public static UIWaitingIndicator Create(GameObject owner) {
		if (owner == null) {
			owner = new GameObject("WaitingIndicator");
		}
		return owner.AddComponent<UIWaitingIndicator>();
	}

	protected void Awake() {
		_dotSprite = Resources.Load<Sprite>("dot");

		if (_dotSprite == null) {
			Debug.LogError("Can't load dot sprite");
			return;
		}

		// With pixelsPerUnit 1, a dot's size in world units equals its size in pixels.
		_dotSprite = Sprite.Create(_dotSprite.texture, _dotSprite.textureRect, new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);
	}

	protected void Start() {
		// A count of zero or less falls back to three dots.
		if (DotsCount <= 0) DotsCount = 3;
		_dots = new ActionSpriteRendererTarget[DotsCount];
		
		float offsetX = 22;
		float hop = 15;
		float duration = 1.0f;
		float startTimeOffset = 0.1f;
		SpriteRenderer dot;
		// The first dot is placed so the row is centred on the parent. With 3 dots and a spacing
		// of 22, the x positions are -22, 0 and 22.
		Vector3 dotPos = new Vector3(-offsetX * (DotsCount - 1) / 2.0f, 0.0f, 0.0f);
		for (var i = 0; i < _dots.Length; i++) {
			dot = new GameObject("dot").AddComponent<SpriteRenderer>();
			dot.sprite = _dotSprite;
			dot.color = _color;
			dot.sortingOrder = _sortingOrder;
			dot.gameObject.layer = gameObject.layer;
            
			dot.transform.parent = transform;
			dot.transform.localScale = new Vector3(1, 1, 1);
			dot.transform.localPosition = dotPos;

			_dots[i] = new ActionSpriteRendererTarget(dot, true);
			dotPos.x += offsetX;

			// Each cycle waits startTimeOffset, rises 15 units in 0.3 s, falls back in 0.5 s, then
			// waits 1.0 - startTimeOffset. Every dot's cycle therefore lasts 1.8 s, and the
			// stagger between dots stays fixed.
			_dots[i].RunAction(new ActionRepeatForever(
					new ActionSequence(
						new ActionDelay(startTimeOffset),
						new ActionEaseBackOut(new ActionPositionBy(0.0f, hop, 0.0f, 0.3f), 1.70158f),
						new ActionEaseBounceOut(new ActionPositionBy(0.0f, -hop, 0.0f, 0.5f)),
						new ActionDelay(duration - startTimeOffset)
						)
				));

			startTimeOffset += 0.1f;
		}
	}
	
	protected override void OnDestroy() {
		if (_dots != null) {
			for (int i = 0; i < _dots.Length; i++) {
				_dots[i].StopAllActions();
			}
		}
		Destroy(_dotSprite);
		base.OnDestroy();
	}

	public override Color Color {
		get { return _color; }
		set {
			_color = value;
			if (_dots != null) {
				for (int i = 0; i < _dots.Length; i++) {
					_dots[i].Target.color = _color;
				}
			}
		}
	}

	public int SortingOrder {
		get { return _sortingOrder; }
		set {
			_sortingOrder = value;
			if (_dots != null) {
				for (int i = 0; i < _dots.Length; i++) {
					_dots[i].Target.sortingOrder = _sortingOrder;
				}
			}
		}
	}

	public int LayerId {
		get { return gameObject.layer; }
		set {
			gameObject.layer = value;
			if (_dots != null) {
				for (int i = 0; i < _dots.Length; i++) {
					_dots[i].Target.gameObject.layer = value;
				}
			}
		}
	}
}
