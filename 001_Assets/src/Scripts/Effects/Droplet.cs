/*
 * Pooled droplet with a distortion "Quad" child that slides down at 15 units per second. Setting
 * IsActive to true resets its scale, opacity and _BumpAmt. After 2 s of life it spends 0.3 s
 * shrinking to half size while its alpha and _BumpAmt fall to zero, then it sets IsDead. It keeps
 * moving and stays active until IsActive is set to false.
 */
using UnityEngine;

public class Droplet : MonoBehaviour {
	private const float LIFETIME = 2.0f;
	private const float DEATHTIME = 0.3f;

	private float _lifeTime;
	private float _isDestroying;
	private bool _isActive;

	public bool   IsActive {
		get { return _isActive; }
		set {
			_isActive = value;
			gameObject.SetActive(_isActive);
			if (_isActive) {
				_lifeTime = LIFETIME;
				_isDestroying = 0;
				Sprite.transform.localScale = new Vector3(1, 1, 1);
				Sprite.color = new Color(1, 1, 1, 1);
				Material.SetInt("_BumpAmt", 30);
				IsDead = false;
			}
		}
	}

	public int  Layer {
		get { return gameObject.layer; }
		set {
			gameObject.layer = value;
			Effect.layer = value;
		}
	}

	public bool   IsDead { get; private set; }
	public SpriteRenderer Sprite { get; private set; }
	public Material Material { get; private set; }
	public GameObject Effect { get; private set; }
	
	void Awake() {
		Sprite = gameObject.GetComponent<SpriteRenderer>();
		Effect = transform.Find("Quad").gameObject;
		Material = Effect.GetComponent<MeshRenderer>().material;
		Effect.GetComponent<MeshRenderer>().sortingOrder = 4;
		IsActive = false;
	}
	
	void Update() {
		if (!IsActive)
			return;
		transform.Translate(0, -15.0f*Time.deltaTime, 0);
		if (_isDestroying > 0) {
			_isDestroying -= Time.deltaTime;
			if (_isDestroying < 0) { 
				_isDestroying = 0;
				IsDead = true;
			}
			// Progress is 1 - remaining / 0.3. With 0.15 s left, scale is 0.75, alpha is 0.5 and
			// bump is 15.
			var scale = Mathf.Lerp(1, 0.5f, 1 - (_isDestroying / DEATHTIME));
			Sprite.transform.localScale = new Vector3(scale, scale, scale);
			Sprite.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, 1 - (_isDestroying / DEATHTIME)));
			Material.SetInt("_BumpAmt", (int) Mathf.Lerp(30, 0, 1 - (_isDestroying / DEATHTIME)));
		}
		else {
			_lifeTime -= Time.deltaTime;
			if (_lifeTime < 0) {
				_lifeTime = LIFETIME;
				// When life runs out, the timer is rearmed and the 0.3 s death phase begins.
				_isDestroying = DEATHTIME;
			}
		}

	}
}
