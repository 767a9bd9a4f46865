using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Adders
{
    /// <summary>
    /// Fiu board gets added to list of possible boards.
    /// </summary>
    [Adder("SmartHil")]
    public class FiuAdder : IItemAdder
    {
        /// <summary>
        /// This is the same board number that FiuBoardConstraint pins to slot 14.
        /// </summary>
        internal const uint FiuBoardDsNumber = 2642;

        /// <summary>
        /// Add the fiubord in slot 14 of the system to the list of possible available boards in slot 14
        /// </summary>
        /// <param name="childs">List of available boards in the given slot (14)</param>
        /// <param name="parent">Parent hardware object; boards are only added below a system</param>
        /// <param name="prototypes">Prototype container with the available modules</param>
        public void Add(IAdderList childs, IHardwareObject parent, IPrototypeContainer prototypes)
        {
            // One slot-14 IONode position is offered per prototype with board number 2642. This
            // happens only below the system; other parents get nothing.
            if (parent.ModulePosition.ModuleType == "System")
            {
                foreach (var boardGroup in prototypes)
                {
                    if (boardGroup.ModulePosition.DSNumber == FiuBoardDsNumber)
                    {
                        childs.Add(new ModulePosition(1,1,1,1,14, boardGroup.ModulePosition.DSNumber, "IONode"));
                    }
                }
            }
        }
    }
}
