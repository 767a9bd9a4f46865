using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Traverse;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck
{
    /// <summary>
    /// Compares a stored topology with another one.
    /// </summary>
    public interface ICompatibilityCheck
    {
        /// <param name="stored">The topology of the stored setup.</param>
        /// <param name="other">The topology to check it against.</param>
        /// <param name="selectedChannels">The IOCNET addresses of the channels in use.</param>
        IHWObjectResult Compare(ITopology stored, ITopology other, List<string> selectedChannels);
    }
}
