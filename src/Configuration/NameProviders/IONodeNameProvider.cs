/*
 * Names IO nodes the same way as HilBoardNameProvider and appends the slot, for example "Node A
 * (Slot: 3)" for slot 3.
 */
using System;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    [NameProvider(Type = "IONode")]
    public class IONodeNameProvider : HilBoardNameProvider
    {
        public IONodeNameProvider(StructureItem item) : 
            base(item) 
		{
		}

        protected override string Appendix
        {
            get
            {
                return string.Format(" (Slot: {0})", this.Item.ModulePosition.Slot);
            }
        }
    }
}
