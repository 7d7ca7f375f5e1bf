/*
 * Connect starts the service link, and its success or failure arrives through ConnectResult.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
    public interface IConnection
    {
        event EventHandler<ResultEventArgs> ConnectResult;

        void Connect();
    }
}
