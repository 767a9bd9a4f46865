/*
 * Orders module positions by system, rack and layer through the base comparers, then by ascending
 * board when those three match.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem
{
    internal class BoardPositionComparer : LayerPositionComparer
    {
        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int comparingResult = base.Compare(x, y);

            if(comparingResult != 0)
            {
                return comparingResult;
            }
                
            // Reached only on equal system, rack and layer, so boards 1 and 3 give -1.
            if (x.Board < y.Board)
            {
                return -1;
            }

            if (x.Board > y.Board)
            {
                return 1;
            }

            return 0;
        }
    }
}
