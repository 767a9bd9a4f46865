/*
 * Declares a test of whether a module position is valid, given the objects already used and the
 * prototypes.
 */
using System.Collections.Generic;

using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Interfaces
{
    public interface IConstraint
    {
        bool IsValidPosition(ModulePosition position, IEnumerable<IHardwareObject> usedObjects, IPrototypeContainer prototypes);
    }
}
