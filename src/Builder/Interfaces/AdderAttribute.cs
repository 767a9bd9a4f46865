/*
 * Tags a class with a system name, possibly several times. Match is true only for another
 * AdderAttribute with the same system string.
 */
using System;

namespace torneTec.HostCoreServer.HWSystem.Builder.Interfaces
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AdderAttribute : Attribute
    {
        private readonly string system;

        public AdderAttribute(string system)
        {
            this.system = system;
        }

        public string System
        {
            get
            {
                return system;
            }
        }

        /// <summary>
        /// String == is ordinal and case-sensitive; a null or a non-AdderAttribute argument gives
        /// false.
        /// </summary>
        public override bool Match(object obj)
        {
            var other = obj as AdderAttribute;

            return other != null && other.system == system;
        }
    }
}
