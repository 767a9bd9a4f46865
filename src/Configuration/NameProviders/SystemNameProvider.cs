/*
 * Names the System item as its internal name followed by the STACKNAME value from its CN context,
 * when both exist.
 */
using System;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    [NameProvider(Type = "System")]
    public class SystemNameProvider : INameProvider
    {
        private readonly StructureItem item;

        public SystemNameProvider(StructureItem item)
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
            string realName = this.item.InternalName;
            IConsistentValue value;
            string stackName = "";
            IConsistentElement cnContext;
            if (this.item.Contexts.TryGetValue("CN", out cnContext) &&
                ((IConsistentNode)cnContext).TryGetValue(
                        "STACKNAME",
                            out value))
            {
                stackName = (string)value.Value;
            }
            // Trim removes the separating space when no stack name was found. Example: "Sys" with
            // "Stack1" gives "Sys Stack1", while "Sys" alone gives "Sys".
            return string.Format("{0} {1}", realName, stackName).Trim();
        }
    }
}
