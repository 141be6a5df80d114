/*
 * Carries the result of a game-center operation to handlers and callbacks: a result code, an
 * optional message, and Succeeded, which is true only for Ok.
 */
using System;

namespace Hive.GameCenter
{
    public class GameCenterEventArgs : EventArgs
    {
        public readonly GameCenterResultCodes ResultCode;
        public readonly string ResultMessage;

        public bool Succeeded => ResultCode == GameCenterResultCodes.Ok;

        public GameCenterEventArgs(GameCenterResultCodes result, string message = null)
        {
            ResultCode = result;
            ResultMessage = message;
        }

        public override string ToString()
        {
            return $"GameCenterEventArgs: ResultCode = {ResultCode.ToString()}, Message = {ResultMessage}";
        }
    }
}
