/*
 * Destroys its GameObject once the particle system on it is no longer alive, then calls OnDestroy.
 */
using UnityEngine;

public class ParticleAutodestroy : MonoBehaviour {
	private ParticleSystem _system;
	private ParticleSystem system {
		get {
			if (_system == null)
				_system = gameObject.GetComponent<ParticleSystem>();
			return _system;
		}
	}

	public System.Action OnDestroy;

	void LateUpdate() {
		if (system.IsAlive())
			return;
		Destroy(gameObject);
		if (OnDestroy != null)
			OnDestroy();
	}

}
