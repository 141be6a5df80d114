/*
 * Spawns a burst of money, coin or advice icons. Each icon spins and jumps to a random spot near
 * the source over 0.5 s. It then flies to the target through Animations.FlyToBar. On arrival it
 * triggers a light haptic and destroys itself. The returned array holds these short-lived sprites.
 */
using UnityEngine;

using Alpha;

public class MoneyPuff :  MonoBehaviour {
	public enum Types {
		Money = 0,
		Coins,
		Advices,
	}

	public static KSprite[] Show(Types type, int count, Vector3 source, Vector3 target, float delay = 0, System.Action callback = null, int layer = 0, int order = 0) {
		KSprite[] icons = new KSprite[count];

		string icon;
		switch (type) {
			case Types.Coins:
				icon = "CoinsIcon";
				break;
			case Types.Advices:
				icon = "ConsulIcon";
				break;
			default:
				icon = "MoneyIcon";
				break;
			}

		for (int i = 0; i < count; i++) {
			// Flights are staggered by 0.05 s: icon 3 leaves at delay + 0.15 s.
			float newDelay = delay + i * 0.05f;
			Vector3 newTarget = target;
			KSprite go = new GameObject("m" + i).AddComponent<KSprite>();
			go.gameObject.layer = layer;
			go.SortingOrder = order;
			// Each icon gets its own depth, shifted by i + 0.01 from the source.
			go.transform.localPosition = source - new Vector3(0, 0, i + 0.01f);
			if (type == Types.Advices) {
				go.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			}
			// The target takes the icon's own z, so the flight stays in that icon's depth plane.
			newTarget.z = go.transform.position.z;
			go.Load("Atlases/Gameplay/Gameplay", icon);
			// Only the first icon of a coin burst plays the sound, 0.8 s in.
			if (i == 0 && type == Types.Coins) {
				go.RunAction(
					new ActionSequence(
						new ActionDelay(0.8f),
							new ActionCallFunc(
								delegate( IActionTarget fu ) {
									SoundManager.Instance.PlaySfx("Audio/SFX/money_puff", false);
								}
							)
					)
					);
			}
			go.RunAction(
				new ActionSequence(
					new ActionEaseExponentialOut(
						new ActionUnion(
							new ActionRotateBy(new Vector3(0, 0, Help.Random.Next(-90, 90)), 0.5f),
							new ActionPositionRandom(source, 100, 50, 0.5f)
						)
					),
		            new ActionCallFunc(
			            delegate( IActionTarget fu ) {
				            Animations.FlyToBar(go, newTarget, newDelay, null, () => {
					            // All icons share one captured callback, which is cleared after
					            // its first call. It therefore runs once, when the first icon
					            // arrives.
					            if (callback != null) {
						            callback();
						            callback = null;
					            }
					            HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
					            Destroy(go.gameObject);
				            });
			            }
		            )
				));
			icons[i] = go;
		}

		return icons;
	}
}
