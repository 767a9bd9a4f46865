/*
 * Declares a step that feeds child positions for a parent object into an IAdderList.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Interfaces
{
    public interface IItemAdder
    {
        void Add(IAdderList childs, IHardwareObject parent, IPrototypeContainer prototypes);
    }
}
