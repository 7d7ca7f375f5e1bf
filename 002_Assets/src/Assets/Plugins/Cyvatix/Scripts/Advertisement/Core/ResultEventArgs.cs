/*
 * Immutable outcome of an operation: a success flag and a message, both set only by the
 * constructor and read through getters.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
    /// <summary>
    /// Результат операции.
    /// </summary>
    public class ResultEventArgs : EventArgs
    {
        #region Constructors

        public ResultEventArgs(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        #endregion

        #region Properties

        public bool Success { get; }

        public string Message { get; }

        #endregion
    }
}
