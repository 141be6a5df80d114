/*
 * Awake needs a KCounterText on the same object and an existing current session. It sets the
 * counter's value straight away, then passes each MoneyChangedEvent amount to ChangeValue until
 * the object is destroyed.
 */
using UnityEngine;

public class MoneyUpdater : MonoBehaviour
{
	private KCounterText _text;

	void Awake()
	{
		_text = GetComponent<KCounterText>();
		_text.Formatter = Help.FormatMoney;
		_text.Value = GameSession.Current.Money;
		Events.Instance.AddListener<MoneyChangedEvent>(OnMoneyChanged);
	}

	void OnDestroy()
	{
		Events.Instance.RemoveListener<MoneyChangedEvent>(OnMoneyChanged);
	}

	private void OnMoneyChanged(MoneyChangedEvent e)
	{
		_text.ChangeValue(e.Value);
	}
}
