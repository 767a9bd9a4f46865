/*
 * Orders positions by system first, then by ascending rack; 0 means system and rack both match,
 * leaving later levels to subclasses.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem
{
    internal class RackPositionComparer : SystemPositionComparer
    {
        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int comparingResult = base.Compare(x, y);

            if(comparingResult != 0)
            {
                return comparingResult;
            }
 
            if (x.Rack == y.Rack)
            {
                return 0;
            }

            if (x.Rack > y.Rack)
            {
                return 1;
            }

            return -1;
        }
    }
}
