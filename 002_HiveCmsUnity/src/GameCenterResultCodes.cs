/*
 * Result codes of game center operations, from None and Ok to exceptions.
 */
namespace Hive.GameCenter
{
    public enum GameCenterResultCodes
    {
        None,
        Ok,
        Failed,
        Busy,
        NotSupported,
        NotAuthenticatedException,
        UnknownException
    }
}
