/*
 * Names a DS2621 position as a sensor board with its slot, e.g. slot 9 gives "DS2621 sensor board.
 * Slot: 9".
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing
{
    class SensorBoardClass : IOBoardClass
    {
        internal SensorBoardClass(ModulePosition position)
            : base(position)
        {
        }

        public override string Name
        {
            get
            {
                return string.Format("DS2621 sensor board. Slot: {0}", Position.Slot);
            }
        }
    }
}
