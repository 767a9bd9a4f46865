/*
 * Declares a sink that takes module positions one at a time.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Interfaces
{
    public interface IAdderList
    {
        void Add(ModulePosition position);
    }
}
