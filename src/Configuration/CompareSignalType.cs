/*
 * Delegate that tests a module port against a set of signal type names.
 */
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    internal delegate bool CompareSignalType(IModulePort signal, string[] signalTypes);
}
