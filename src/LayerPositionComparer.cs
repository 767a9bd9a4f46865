/*
 * Orders positions with equal system and rack by ascending layer; 0 means system, rack and layer
 * all match.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem
{
    internal class LayerPositionComparer : RackPositionComparer
    {
        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int comparingResult = base.Compare(x, y);

            if (comparingResult != 0)
            {
                return comparingResult;
            }
                
            // Equal layers leave further tiebreaks to subclasses such as BoardPositionComparer.
            if (x.Layer == y.Layer)
            {
                return 0;
            }

            if (x.Layer > y.Layer)
            {
                return 1;
            }

            return -1;
        }
    }
}
