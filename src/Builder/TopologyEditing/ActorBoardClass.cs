/*
 * Names a DS2601 position as an actuator board with its slot, e.g. slot 4 gives "DS2601 actuator
 * board. Slot: 4".
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing
{
    class ActorBoardClass : IOBoardClass
    {
        internal ActorBoardClass(ModulePosition position)
            : base(position)
        {
        }

        public override string Name
        {
            get
            {
                return string.Format("DS2601 actuator board. Slot: {0}", Position.Slot);
            }
        }
    }
}
