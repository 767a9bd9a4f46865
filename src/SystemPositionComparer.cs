/*
 * Starts the comparer chain by ordering on system number alone, so system 1 sorts before system 2.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem
{
    internal class SystemPositionComparer : PositionComparerBase
    {
        public override int Compare(ModulePosition x, ModulePosition y)
        {
            if (x.System == y.System)
            {
                return 0;
            }

            if (x.System > y.System)
            {
                return 1;
            }

            return -1;
        }
    }
}
