using UnityEngine;
using Alpha;

public class CoinsUpdater : MonoBehaviour
{
	private KCounterText _text;

	void Awake()
	{
		_text = GetComponent<KCounterText>();
		_text.Formatter = Help.FormatMoney;
		_text.Value = Player.Instance.StarCoins;
		// one counting pass raises OnViewChanged, which places the coins counter's plus icon
		_text.ChangeValue(Player.Instance.StarCoins);
		Events.Instance.AddListener<CoinsChangedEvent>(OnCoinsChanged);
	}

	void OnDestroy()
	{
		Events.Instance.RemoveListener<CoinsChangedEvent>(OnCoinsChanged);
	}

	private void OnCoinsChanged(CoinsChangedEvent e)
	{
		_text.ChangeValue(e.Value);
	}
}
