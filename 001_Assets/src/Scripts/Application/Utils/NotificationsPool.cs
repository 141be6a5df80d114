/*
 * Shows notifications one at a time. Each is queued hidden, slides down from above the top edge,
 * stays for ShowDelay seconds, slides back up, is destroyed, and then starts the next.
 */
using System.Collections.Generic;
using UnityEngine;
using Alpha;

public interface INotification : IActionTarget
{
	Vector2 ContentSize { get; }
}

public class NotificationPool
{
	private List<INotification> _pool = new List<INotification>();
	private float _showDelay = 3.0f;
	private float _actionsDuration = 0.5f;

	public float ShowDelay
	{
		get { return _showDelay; }
		// Clamped to at least 1 s, and ActionsDuration to at least 0.1 s. Both are read when each
		// notification starts.
		set { _showDelay = Mathf.Max (1.0f, value); }
	}

	public float ActionsDuration
	{
		get { return _actionsDuration; }
		set { _actionsDuration = Mathf.Max (0.1f, value); }
	}

	public void ShowNotification (INotification notification)
	{
		notification.Visible = false;
		_pool.Add (notification);

		// Only the first queued item starts the chain; later items wait for the callback at the
		// end of the current sequence.
		if (_pool.Count == 1) {
			ShowNext ();
		}
	}

	private void ShowNext()
	{
		if (_pool.Count == 0) {
			return;
		}

		var notification = _pool [0];
		var contentSize = notification.ContentSize;
		// The item starts one content height above DScreen.MaxPoint.y and moves down by that
		// height. The defaults give 0.5 + 3 + 0.5 = 4 s per item.
		notification.Position = new Vector3 (DScreen.Center.x, DScreen.MaxPoint.y + contentSize.y, 0);
		notification.Visible = true;

		notification.RunAction (new ActionSequence (new ActionFiniteTime [] {
			new ActionEaseBounceOut ((new ActionPositionBy(0, -contentSize.y, 0, _actionsDuration))),
			new ActionDelay(_showDelay),
			new ActionEaseExponentialOut ((new ActionPositionBy(0, contentSize.y, 0, _actionsDuration))),
			new ActionCallFunc(target =>
			{
				_pool.RemoveAt (0);
				// The notification must be a MonoBehaviour, since its GameObject is destroyed
				// through this cast.
				Object.Destroy (((notification as MonoBehaviour).gameObject));
				ShowNext ();
			})
		}));
	}
}
