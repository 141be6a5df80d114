/// <summary>
/// Callback that receives the game offer and how it ended.
/// </summary>
public delegate void GameOfferResultDelegate(GameOffer sender, GameOfferResultCode result);
