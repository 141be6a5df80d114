/*
 * Counts down to the time given to Init, writing HH:MM:SS against SafeUtcNow. After the target
 * passes, the label keeps its last text.
 */
using UnityEngine;
using System;
using Alpha;

[RequireComponent(typeof(TextLabel))]
public class RunOutTimer : MonoBehaviour {
	TextLabel _label;
	DateTime? _targetTime;
	
	void Awake () {
		_label = gameObject.GetComponent<TextLabel>();
	}

	public void Init(DateTime targetTime) {
		_targetTime = targetTime;
	}
	
	void Update () {
		if (_label == null || _targetTime == null || _targetTime.Value < Player.Instance.SafeUtcNow)
			return;
		var delta = _targetTime.Value - Player.Instance.SafeUtcNow;
		// Total hours are used, so 26.5 h prints 26:30:00.
		_label.Text = String.Format("{0:00}:{1:00}:{2:00}", (int) delta.TotalHours, delta.Minutes, delta.Seconds); 
	}
}
