/*
 * Declares a disposable broker that raises TreesChanged events carrying TreesChangedEventArgs.
 */
using System;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    internal interface ITreesEventBroker : IDisposable
    {
        event EventHandler<TreesChangedEventArgs> TreesChanged;
    }
}
