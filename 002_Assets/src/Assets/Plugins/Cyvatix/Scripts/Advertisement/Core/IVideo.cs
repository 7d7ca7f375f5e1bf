/*
 * Video ads by alias, with separate load and show calls, each reporting its outcome through a
 * matching event.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
    public interface IVideo
    {
        event EventHandler<ActionResultEventArgs> VideoShowResult;

        event EventHandler<ActionResultEventArgs> VideoLoadResult;

        void LoadVideo(string alias);

        void ShowVideo(string alias);
    }
}
