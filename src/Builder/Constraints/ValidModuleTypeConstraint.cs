/*
 * Rejects any candidate position whose module type is the literal "Failed"; every other position
 * passes, regardless of the used objects or prototypes.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Constraints
{
    /// <summary>
    /// ValidModuleTypeConstraint
    /// </summary>
    internal class ValidModuleTypeConstraint : IConstraint
    {
        public bool IsValidPosition(ModulePosition position, IEnumerable<IHardwareObject> usedObjects, IPrototypeContainer prototypes)
        {
            return (position.ModuleType != "Failed");
        }
    }
}
