/*
 * Names PS, SC and TRX structure items after their internal name, adding the Info\Slot property
 * value when it exists.
 */
using System;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    [NameProvider(Type = "PS")]
    [NameProvider(Type = "SC")]
    [NameProvider(Type = "TRX")]
    public class PSSCNameProvider : INameProvider
    {
        private readonly StructureItem item;

        public PSSCNameProvider(StructureItem item)
        {
            this.item = item;
        }

        public event EventHandler Changed;

        public string GetName(string property)
        {
            return "";
        }

        public string GetName()
        {
            string realName;
            IConsistentValue value;
            if (this.item.Properties.TryGetValue("Info\\Slot", out value))
            {
                // Example: internal name "PS1" with slot 2 gives "PS1 (Slot: 2)"; without the
                // property the bare internal name is returned.
                realName = string.Format("{0} (Slot: {1})", this.item.InternalName, value.Value); 
            }
            else
            {
                realName = this.item.InternalName;
            }
            return realName;
        }
    }
}
