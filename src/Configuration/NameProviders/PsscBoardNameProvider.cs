/*
 * Names Board structure items after their internal name, adding the General\Layer property value
 * when it exists.
 */
using System;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    [NameProvider(Type = "Board")]
    public class PsscBoardNameProvider : INameProvider
    {
        private readonly StructureItem item;

        public PsscBoardNameProvider(StructureItem item)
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
            if (this.item.Properties.TryGetValue("General\\Layer", out value))
            {
                // Example: "Board" with layer 0 gives "Board (Layer: 0)"; a null layer value
                // leaves "Board (Layer: )".
                realName = string.Format("{0} (Layer: {1})", this.item.InternalName, value.Value); 

            }
            else
            {
                realName = this.item.InternalName;
            }
            return realName;
        }
    }
}
