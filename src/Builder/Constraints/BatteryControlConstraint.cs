/*
 * Rejects any candidate position that puts the battery control board anywhere but slot 16;
 * positions of every other board pass, whatever the used objects or prototypes.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Builder.Adders;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Constraints
{
    internal class BatteryControlConstraint : IConstraint
    {
        public bool IsValidPosition(ModulePosition position, IEnumerable<IHardwareObject> usedObjects, IPrototypeContainer prototypes )
        {
            var result = true;
            // Both conditions must hold to reject, so this board in slot 16, or any other board in
            // any slot, stays valid.
            if (position.DSNumber == BatteryControlBoardAdder.ControlBoardDsNumber && position.Slot != 16)
            {
                result = false;
            }

            return result;
        }
    }
}
