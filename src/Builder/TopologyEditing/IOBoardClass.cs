/*
 * Describes an IO board by DS number and slot, e.g. DS 2650 in slot 3 gives "DS2650. Slot: 3".
 * ToString returns Name, so subclasses that override Name change it too.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing
{
    public class IOBoardClass : TopologyHWSystemClassBase
    {
        public IOBoardClass(ModulePosition position)
            : base(position)
        {
        }

        public override string Name
        {
            get
            {
                return string.Format("DS{0}. Slot: {1}", Position.DSNumber, Position.Slot);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
