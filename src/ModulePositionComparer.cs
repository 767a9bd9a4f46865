/*
 * Gives the full position order: system, rack, layer and board through the base comparers, then
 * slot, DS number and module type.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem
{
    internal class ModulePositionComparer : BoardPositionComparer
    {
        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int comparingResult = base.Compare(x, y);

            if(comparingResult != 0)
            {
                return comparingResult;
            }

            if (x.Slot > y.Slot)
            {
                return 1;
            }

            if (x.Slot < y.Slot)
            {
                return -1;
            }

            if (x.DSNumber > y.DSNumber)
            {
                return 1;
            }

            if (x.DSNumber < y.DSNumber)
            {
                return -1;
            }

            // PS and SC count as one type, so a PS and an SC at the same position compare equal;
            // other types order by culture-sensitive string comparison.
            if ((x.ModuleType == "PS" || x.ModuleType == "SC") && 
                (y.ModuleType == "PS" || y.ModuleType == "SC"))
            {
                return 0;
            }

            return string.Compare(x.ModuleType, y.ModuleType);
        }
    }
}
