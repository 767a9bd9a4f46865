using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Adders
{
    /// <summary>
    /// Battery control resides prototypically in slot 16 of the system. 
    /// </summary>
    [Adder("SmartHil")]
    public class BatteryControlBoardAdder : IItemAdder
    {
        /// <summary>
        /// This is the same board number that BatteryControlConstraint pins to slot 16.
        /// </summary>
        internal const uint ControlBoardDsNumber = 2901;

        /// <summary>
        /// Add possible boards in slot 16 into the list of possible available boards.
        /// </summary>
        /// <param name="childs">List of available boards in the given slot (16)</param>
        /// <param name="parent">Parent hardware object; boards are only added below a system</param>
        /// <param name="prototypes">Prototype container with the available modules</param>
        public void Add(IAdderList childs, IHardwareObject parent, IPrototypeContainer prototypes)
        {
            // One slot-16 IONode position is offered per prototype with board number 2901. This
            // happens only below the system; other parents get nothing.
            if (parent.ModulePosition.ModuleType == "System")
            {
                foreach (var boardGroup in prototypes)
                {
                    if (boardGroup.ModulePosition.DSNumber == ControlBoardDsNumber)
                    {
                        childs.Add(new ModulePosition(1, 1, 1, 1, 16, boardGroup.ModulePosition.DSNumber, "IONode"));
                    }
                }
            }
        }
    }
}
