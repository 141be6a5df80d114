/// <summary>
/// Three outcomes of a game offer: accepted, canceled or timed out.
/// </summary>
public enum GameOfferResultCode
{
	Accepted,
	Canceled,
	Timeout
}
