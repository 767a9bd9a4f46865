/*
 * Stands for the whole system in topology editing; its name is fixed and ignores the position it
 * holds.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing
{
    class TopologyClass : TopologyHWSystemClassBase
    {
        internal TopologyClass(ModulePosition position)
            : base(position)
        {
        }

        public override string Name
        {
            get
            {
                return "SMART-HIL System";
            }
        }
    }
}
