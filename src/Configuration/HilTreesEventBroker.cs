/*
 * Tree event broker variant whose redraw check always succeeds, so on dispose it raises tree
 * events whenever subscribers and a tree root exist.
 */
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Log;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  public class HilTreesEventBroker : TreesEventBroker
  {
    public HilTreesEventBroker(ITreeContainer configuration)
        : base(configuration)
    {
    }

    #region Methods

    /// <summary>
    /// Skips the item comparison done by the base class.
    /// </summary>
    protected override bool CheckRedrawNecessary()
    {
      return true;
    }

    #endregion
  }
}
