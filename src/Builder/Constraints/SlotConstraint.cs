/*
 * Decides whether a candidate board position can be taken. It fails if any slot the board would
 * cover is already held by a used object of the same module type, or if the board would run past
 * MaxSlotCount. Boards cover one slot, except DS number 2601, which covers two. OccupiedSlots
 * expands each used object into the slots it covers, and AreRequiredSlotsFree compares them with
 * the candidate's range. The FIU board in slot 14 and the battery control board in slot 16 skip
 * the range check, since both slots lie beyond MaxSlotCount.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Builder.Adders;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Constraints
{
    /// <summary>This class implements the <see cref="IConstraint" /> interface and
    /// checks the slots for their validity.
    /// 
    /// It also checks no more board can be added if there are no slots free.
    /// </summary>
    internal class SlotConstraint : IConstraint
    {
        /// <summary>Check whether a module position is a valid slot.</summary>
        /// <param name="objectToCheck">module that should be checked</param>
        /// <param name="usedObjects">other objects to get analysed</param>
        /// <returns>True for the moduleId is a valid slot</returns>
        public bool IsValidPosition(ModulePosition objectToCheck, IEnumerable<IHardwareObject> usedObjects, IPrototypeContainer prototypes)
        {
            // Both checks always run and CombineResults ANDs them, so a single failure makes the
            // position invalid.
            var result = true;
            result = CombineResults(AreRequiredSlotsFree(objectToCheck, usedObjects), result);
            result = CombineResults(FitsBoardInStack(objectToCheck), result);
            return result;
        }

        #region private methods

        private bool AreRequiredSlotsFree(ModulePosition objectToCheck, IEnumerable<IHardwareObject> usedObjects)
        {
            var result = true;
            // Only used objects whose module type equals the candidate's count. Example: a 2601
            // board at slot 3 covers 3 and 4, so a one-slot candidate at 4 fails, and so does a
            // 2601 candidate at 2, whose range 2–3 hits slot 3.
            foreach (var occupiedSlot in OccupiedSlots(usedObjects, objectToCheck.ModuleType))
            {
                for (var i = 0u; i < NumberOfSlotsUsed(objectToCheck); i++)
                {
                    if (objectToCheck.Slot + i == occupiedSlot)
                        result = false;
                }
            }
            return result;
        }

        private bool CombineResults(bool current, bool result)
        {
            return current && result;
        }

        private bool FitsBoardInStack(ModulePosition moduleId)
        {
            // These fixed positions lie past MaxSlotCount (13) and would fail the range check
            // below, so they are accepted first.
            if (moduleId.DSNumber == FiuAdder.FiuBoardDsNumber && moduleId.Slot == 14)
                return true;
            if (moduleId.DSNumber == BatteryControlBoardAdder.ControlBoardDsNumber && moduleId.Slot == 16)
                return true;

            var result = true;
            
            
            // The last covered slot is Slot + width - 1. A 2601 board at slot 13 ends at 14, which
            // is over 13, so it fails; at slot 12 it ends at 13 and passes.
            if ((moduleId.Slot + NumberOfSlotsUsed(moduleId) - 1) > SmartHilSystemBuilder.MaxSlotCount)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Width of an object already in the topology, taken from its module position.
        /// </summary>
        private uint NumberOfSlotsUsed(IHardwareObject element)
        {
            return NumberOfSlotsUsed(element.ModulePosition);
        }

        private uint NumberOfSlotsUsed(ModulePosition element)
        {
            uint result = 1;
            // Board width: DS number 2601 takes two consecutive slots, every other board one.
            if (element.DSNumber == 2601)
                result = 2;
            return result;
        }

        #endregion
        #region private generator: create objects on run-time
        /// <summary>
        /// Lazily flattens all used objects of the given module type into the slot numbers they
        /// cover; overlapping objects yield the same slot more than once.
        /// </summary>
        private IEnumerable<uint> OccupiedSlots(IEnumerable<IHardwareObject> usedObjects, string slotType)
        {
            foreach (var hardwareObject in usedObjects)
            {
                foreach (var occupiedSlot in OccupiedSlots(hardwareObject, slotType))
                {
                    yield return occupiedSlot;
                }
            }
        }

        /// <summary>
        /// Objects of another module type yield nothing.
        /// </summary>
        private IEnumerable<uint> OccupiedSlots(IHardwareObject obj, string slotType)
        {
            if (obj.ModulePosition.ModuleType == slotType)
            {
                for (var i = 0u; i < NumberOfSlotsUsed(obj); i++)
                    yield return obj.ModulePosition.Slot + i;
            }
        }
        #endregion
    }
}
