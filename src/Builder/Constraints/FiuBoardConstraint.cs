/*
 * Rejects any candidate position that puts the FIU board anywhere but slot 14; positions of every
 * other board pass, whatever the used objects or prototypes.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Builder.Adders;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Constraints
{
    internal class FiuBoardConstraint : IConstraint
    {
        public bool IsValidPosition(ModulePosition position, IEnumerable<IHardwareObject> usedObjects, IPrototypeContainer prototypes)
        {
            var result = true;
            // Only this board outside slot 14 fails; this board at slot 14 and other boards at any
            // slot stay valid.
            if (position.DSNumber == FiuAdder.FiuBoardDsNumber && position.Slot != 14)
            {
                result = false;
            }

            return result;
        }
    }
}
