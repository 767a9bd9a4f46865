/*
 * Declares a rule that maps a sequence of module positions to a filtered sequence.
 */
using System.Collections.Generic;

using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Interfaces
{
    public interface IRule
    {
        IEnumerable<ModulePosition> Filter(IEnumerable<ModulePosition> positions);
    }
}
