/*
 * Reuses HilBoardNameProvider naming unchanged for CN items, so the name carries no appendix.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    [NameProvider(Type = "CN")]
    public class CnNameProvider : HilBoardNameProvider
    {
        public CnNameProvider(StructureItem item) :
            base(item)
        {
        }
    }
}
