/*
 * Tags a display visitor with an application name, so that a lookup by attribute can find the
 * visitor for that application.
 */
using System;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces
{
    public class DisplayVisitorAttribute : Attribute
    {
        private readonly string application;

        public DisplayVisitorAttribute(string application)
        {
            this.application = application;
        }

        public string Application { get { return this.application; } }

        public override bool Match(object obj)
        {
            DisplayVisitorAttribute attr = obj as DisplayVisitorAttribute;
            // Equal only to another DisplayVisitorAttribute whose application string matches
            // exactly and case-sensitively; two null names also match.
            return attr != null && attr.application == this.application;
        }
    }
}
