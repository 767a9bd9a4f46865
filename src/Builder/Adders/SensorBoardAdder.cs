using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Adders
{
    /// <summary>
    /// SensorBoardAdder adds all available IONodes to the given slots in the system.
    /// </summary>
    [Adder("SmartHil")]
    public class SensorBoardAdder : IItemAdder
    {
        /// <summary>
        /// Check if the the parent is a system and add the found boards to all available slots in the system.
        /// </summary>
        /// <param name="childs">List of available boards in the given slot (all)</param>
        /// <param name="parent">Parent hardware object; boards are only added below a system</param>
        /// <param name="availableItems">Prototype container with the available modules</param>
        public void Add(IAdderList childs, IHardwareObject parent, IPrototypeContainer availableItems)
        {
            // Every IONode prototype is offered in each of slots 1 to 13, including boards 2642
            // and 2901. Slots 1 to 13 match the stack limit in SlotConstraint. Other parents get
            // nothing.
            if (parent.ModulePosition.ModuleType == "System")
            {
                foreach (var boardGroup in FilterIOBoards(availableItems))
                {
                    for (uint i = 1; i <= SmartHilSystemBuilder.MaxSlotCount; ++i)
                    {
                        childs.Add(new ModulePosition(1,1,1,1,i, boardGroup.DSNumber, "IONode"));
                    }
                }
            }
        }

        /// <summary>
        /// This lazily yields only prototypes whose module type is IONode.
        /// </summary>
        private IEnumerable<ModulePosition> FilterIOBoards(IEnumerable<IHardwareObject> availableItems)
        {
            foreach (var hardwareObject in availableItems)
            {
                var moduleId = hardwareObject.ModulePosition;
                if (moduleId.ModuleType == "IONode")
                {
                    yield return moduleId;
                }
            }
        }
    }
}
