/*
 * Declares lookups that return one channel's pins as a list of T, either limited to the given pin
 * types or leaving them out.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    internal interface ISignalFinder
    {
        IList<T> CopyPinsExcludingTypes<T>(uint channelNo, string[] pinTypes) where T : class;
        IList<T> CopyPinsIncludingTypes<T>(uint channelNo, string[] pinTypes) where T : class;
    }
}
