/*
 * Event handler signature that takes a sender and game center event arguments.
 */
namespace Hive.GameCenter
{
    public delegate void GameCenterEventHandler(object sender, GameCenterEventArgs e);
}
