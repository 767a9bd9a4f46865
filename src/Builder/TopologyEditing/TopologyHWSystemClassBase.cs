/*
 * Base for topology editing entries that each hold one module position and leave the name to
 * subclasses. Equality and hash code follow the position, compared with ==.
 */
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.TopologyEditing;

namespace torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing
{
    public abstract class TopologyHWSystemClassBase : ITopologyClass
    {
        private readonly ModulePosition position;

        protected TopologyHWSystemClassBase(ModulePosition position)
        {
            this.position = position;
        }

        public abstract string Name
        {
            get;
        }

        public ModulePosition Position
        {
            get
            {
                return position;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as TopologyHWSystemClassBase;

            // The concrete subclass is ignored, so an actuator entry and a generic IO entry at the
            // same position are equal.
            return other != null && other.Position == Position;
        }

        public override int GetHashCode()
        {
            return Position.GetHashCode();
        }
    }
}
