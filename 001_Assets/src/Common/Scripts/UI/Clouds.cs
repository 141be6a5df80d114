/*
 * Cloud overlay made from four particle systems assigned in the inspector. Start places them just
 * outside the left and right screen edges. StartEffect and StopEffect play or stop only the
 * systems that are in the opposite state. Destroy() stops emission and sets a flag. Update then
 * removes the GameObject once none of the four systems has live particles, so the clouds already
 * on screen drift out first.
 */
using UnityEngine;
using Alpha;

[AddComponentMenu("Dictator/Clouds")]
/// <summary>
/// Эффект облаков.
/// </summary>
public class Clouds : MonoBehaviour {

	public ParticleSystem LeftBig;
	public ParticleSystem LeftSmall;
	public ParticleSystem RightBig;
	public ParticleSystem RightSmall;

	private bool _isDestroying = false;
	
	void Start () {
		transform.position = Help.Translate(DScreen.Center, 0f, 0f, -50f);
		// The big systems sit 130 units beyond each screen edge and the small ones 90. On a screen
		// 1000 wide, LeftBig is at x = -630.
		LeftBig.transform.localPosition	= new Vector3(DScreen.Size.x * -0.5f - 130f, 0, 0);
		LeftSmall.transform.localPosition = new Vector3(DScreen.Size.x * -0.5f - 90f, 0, 0);
		RightBig.transform.localPosition = new Vector3(DScreen.Size.x * 0.5f + 130f, 0, 0);
		RightSmall.transform.localPosition = new Vector3(DScreen.Size.x * 0.5f + 90f, 0, 0);
	}
	
	public void StopEffect() {
		if (LeftBig.isPlaying)
			LeftBig.Stop();
		if (LeftSmall.isPlaying)
			LeftSmall.Stop();
		if (RightBig.isPlaying)
			RightBig.Stop();
		if (RightSmall.isPlaying)
			RightSmall.Stop();
	}

	public void StartEffect() {
		if (LeftBig.isStopped)
			LeftBig.Play();
		if (LeftSmall.isStopped)
			LeftSmall.Play();
		if (RightBig.isStopped)
			RightBig.Play();
		if (RightSmall.isStopped)
			RightSmall.Play();
	}

	void Update () {
		if (!_isDestroying)
			return;

		if (LeftBig.particleCount > 0 || RightBig.particleCount > 0 || LeftSmall.particleCount > 0 || RightSmall.particleCount > 0)
			return;

		Destroy(gameObject);
	}

	public void Destroy() {
		StopEffect();
		_isDestroying = true;
	}
}
