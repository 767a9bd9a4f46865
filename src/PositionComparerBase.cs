/*
 * Shared root of the position comparer chain, adding nothing to Comparer<ModulePosition> itself.
 */
using torneTec.HostCoreServer.HWSystem.Frame;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem
{
    internal abstract class PositionComparerBase : Comparer<ModulePosition>
    {
        protected PositionComparerBase()
        {
        }
    }
}
