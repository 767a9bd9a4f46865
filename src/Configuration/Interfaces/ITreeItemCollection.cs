/*
 * Declares a collection that can be enumerated as module positions or as structure items, with
 * item lookup by position.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces
{
    public interface ITreeItemCollection : IEnumerable<ModulePosition>, IEnumerable<IStructureItem>
    {
        IStructureItem GetItem(ModulePosition position);
    }
}
