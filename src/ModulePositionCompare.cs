using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem
{
    /// <summary>
    /// Finds parents and children among module positions. The levels are system, rack, layer
    /// (unit), board, slot and channel; a position belongs to the level of its last non-zero
    /// part. A position is below another when the position comparer of the other's level finds
    /// them equal; at slot level the slot and DS number must match as well.
    /// </summary>
    public class ModulePositionCompare : IModulePositionCompare
    {
        private const int SlotLevel = 4;

        private static readonly PositionComparerBase[] levelComparers =
        {
            new SystemPositionComparer(),
            new RackPositionComparer(),
            new LayerPositionComparer(),
            new BoardPositionComparer(),
            new BoardPositionComparer()
        };

        /// <summary>
        /// The nearest position above the given one, or null for a topmost position.
        /// </summary>
        public ModulePosition GetParent(IEnumerable<ModulePosition> positions, ModulePosition position)
        {
            ModulePosition parent = null;
            foreach (ModulePosition candidate in positions)
            {
                if (IsBelow(position, candidate) && (parent == null || Level(candidate) > Level(parent)))
                {
                    parent = candidate;
                }
            }
            return parent;
        }

        /// <summary>
        /// The positions whose parent is the given one, in the order of ModulePositionComparer and
        /// then by channel.
        /// </summary>
        public IList<ModulePosition> GetDirectSubelements(IEnumerable<ModulePosition> positions, ModulePosition position)
        {
            return positions.Where(p => IsBelow(p, position) && GetParent(positions, p) == position)
                .OrderBy(p => p, new ModulePositionComparer())
                .ThenBy(p => p.Channel)
                .ToList();
        }

        /// <summary>
        /// Every position below the given one, at any depth.
        /// </summary>
        public IEnumerable<ModulePosition> GetCompleteTreePart(IEnumerable<ModulePosition> positions, ModulePosition position)
        {
            return positions.Where(p => IsBelow(p, position)).ToList();
        }

        private static bool IsBelow(ModulePosition position, ModulePosition ancestor)
        {
            int level = Level(ancestor);
            if (level >= Level(position) || levelComparers[level].Compare(ancestor, position) != 0)
            {
                return false;
            }
            return level < SlotLevel || (ancestor.Slot == position.Slot && ancestor.DSNumber == position.DSNumber);
        }

        private static int Level(ModulePosition position)
        {
            if (position.Channel != 0)
            {
                return SlotLevel + 1;
            }
            if (position.Slot != 0)
            {
                return SlotLevel;
            }
            if (position.Board != 0)
            {
                return 3;
            }
            if (position.Layer != 0)
            {
                return 2;
            }
            return position.Rack != 0 ? 1 : 0;
        }
    }
}
