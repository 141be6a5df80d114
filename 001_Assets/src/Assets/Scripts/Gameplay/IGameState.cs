/// <summary>
/// Lets an object save its state into a GameSession and load it back.
/// </summary>
public interface IGameState
{
    void SaveState(GameSession session);
    void LoadState(GameSession session);
}
