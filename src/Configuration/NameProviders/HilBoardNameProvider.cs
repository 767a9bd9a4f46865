/*
 * Base name provider for structure items. GetName prefers the item's Info\Name property and falls
 * back to the internal name. It then appends the text from the overridable Appendix.
 */
using System;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    public abstract class HilBoardNameProvider : INameProvider
    {
        private readonly StructureItem item;

        public StructureItem Item { get { return this.item; } }

        public event EventHandler Changed;

        public HilBoardNameProvider(StructureItem item)
        {
            this.item = item;
        }

        public string GetName(string property)
        {
            return "";
        }

        public string GetName()
        {
            string realName;
           IConsistentValue value;
            if (this.Item.Properties.TryGetValue("Info\\Name", out value))
            {
                // The cast assumes the Info\Name value holds a string; a null value formats as
                // empty text.
                realName = (string)value.Value; 
            }
            else
            {
                realName = this.Item.InternalName;
            }
            // A null Appendix formats as nothing, so the base class returns the bare name.
            // Example: "Rack" with the appendix " (Slot: 3)" gives "Rack (Slot: 3)".
            return string.Format("{0}{1}", realName, this.Appendix); 
        }

        protected virtual string Appendix
        {
            get
            {
                return null;
            }
        }
    }
}
