/*
 * Names a DS2671 position as a BUS board with its slot, e.g. slot 2 gives "DS2671 BUS board. Slot:
 * 2".
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing
{
    class BusBoardClass : IOBoardClass
    {
        internal BusBoardClass(ModulePosition position)
            : base(position)
        {
        }

        public override string Name
        {
            get
            {
                return string.Format("DS2671 BUS board. Slot: {0}", Position.Slot);
            }
        }
    }
}
