/*
 * Awake needs a KCounterText on the same object and an existing session. It sets the turn count
 * straight away, also formats it with FormatMoney, and passes later counts to ChangeValue.
 */
using UnityEngine;

public class TurnsUpdater : MonoBehaviour
{
	private KCounterText _text;

	void Awake()
	{
		_text = GetComponent<KCounterText>();
		_text.Formatter = Help.FormatMoney;
		_text.Value = GameSession.Current.Turns;
		Events.Instance.AddListener<TurnsChangedEvent>(OnTurnsChanged);
	}

	void OnDestroy()
	{
		Events.Instance.RemoveListener<TurnsChangedEvent>(OnTurnsChanged);
	}

	private void OnTurnsChanged(TurnsChangedEvent e)
	{
		_text.ChangeValue(e.Value);
	}
}
