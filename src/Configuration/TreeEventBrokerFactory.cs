/*
 * Picks the tree event broker for a configuration: application type "BDH" gets the variant that
 * always redraws, all others the standard comparing broker.
 */
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  internal class TreeEventBrokerFactory
  {
    internal static ITreesEventBroker Create(HWSystemSpecification configuration)
    {
      if (configuration.ApplicationType == "BDH")
      {
        return new HilTreesEventBroker(configuration);
      }

      return new TreesEventBroker(configuration);
    }
  }
}
