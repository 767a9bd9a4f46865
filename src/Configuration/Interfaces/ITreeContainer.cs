using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces
{
    /// <summary>
    /// Provides methods to get access to structure items.
    /// </summary>
    public interface ITreeContainer
    {
        /// <summary>
        /// Returns a list of all structure items
        /// </summary>
        ICollection<IStructureItem> AllTreeItems { get; }

        /// <summary>
        /// Returns the root of the structure item tree
        /// </summary>
        ITreeItem TreeRoot { get; }
    }
}
