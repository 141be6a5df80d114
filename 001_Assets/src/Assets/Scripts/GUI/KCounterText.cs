/*
 * Text that shows an integer, either set at once through Value or counted toward a new value
 * through ChangeValue. Update then moves the shown number each frame and notifies OnViewChanged
 * listeners.
 */
using System;
using UnityEngine;

[AddComponentMenu("K HUD/KCounterText")]
public class KCounterText : KText
{
	private int _actualValue;
	private int _currentValue = 0;
	private int _startedValue;

	public event Action OnViewChanged;

	public Func<int, string> Formatter;

	//--------------------------
	// Basic
	//--------------------------
	
	public int Value {
		get {
			return _actualValue;
		}
		set {
			_actualValue = _currentValue = value;
			Text = (Formatter == null) ? value.ToString() : Formatter(value);
		}
	}
	
	/// <summary>
	/// Counts from the number shown now. With SPEED 2 the count takes 0.5 s; from 10 to 30, at
	/// _progress 0.5 it shows 10 + 20 × 0.5 = 20.
	/// </summary>
	public void ChangeValue(int value)
	{
		_progress = 1;
		_actualValue = value;
 		_startedValue = _currentValue;
	}

	//--------------------------
	// Increasing
	//--------------------------

	private float _progress = 0f;

	void Update()
	{
		if (_progress <= 0) {
			return;
		}

		const float SPEED = 2f;
		_progress -= Time.deltaTime * SPEED;
		
		// The last frame jumps to the exact target, so truncation by the int cast never leaves the
		// count one short.
		if (_progress > 0) {
			_currentValue = _startedValue + (int)((_actualValue - _startedValue)*(1-_progress));
		}
		else {
			_currentValue = _actualValue;
		}
		
		Text = (Formatter == null) ? _currentValue.ToString() : Formatter(_currentValue);

		if (OnViewChanged != null)
		{
			Label.Update();
			OnViewChanged();
		}
	}
}
