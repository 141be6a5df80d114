/// <summary>
/// Callback that receives the game offer and a time in seconds.
/// </summary>
public delegate void GameOfferTimerDelegate(GameOffer sender, float seconds);
