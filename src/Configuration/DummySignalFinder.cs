/*
 * Implements the signal finder without any lookup: both copy methods ignore the channel number and
 * pin types and always return an empty array of T.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    internal class DummySignalFinder : ISignalFinder
    {
        public DummySignalFinder()
        {
        }

        public IList<T> CopyPinsExcludingTypes<T>(uint channelNo, string[] pinTypes)
            where T : class
        {
            return new T[0];
        }

        public IList<T> CopyPinsIncludingTypes<T>(uint channelNo, string[] pinTypes)
            where T : class
        {
            return new T[0];
        }
    }
}
