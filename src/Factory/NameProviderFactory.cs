using System;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Factory
{
    /// <summary>
    /// Creates the [NameProvider] class of this module registered for a module type and object
    /// type, handing it the item to name.
    /// </summary>
    public static class NameProviderFactory
    {
        private static readonly Type[] providers = typeof(NameProviderFactory).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && t.IsDefined(typeof(NameProviderAttribute), false)).ToArray();

        /// <summary>
        /// The provider registered for the module type without an object type, or null.
        /// </summary>
        public static INameProvider Create(string type, object item)
        {
            return Create("", type, null, item);
        }

        /// <summary>
        /// The provider registered for the module type and object type, or null. The context is
        /// not part of the registration.
        /// </summary>
        public static INameProvider Create(string context, string type, string objType, object item)
        {
            foreach (Type provider in providers)
            {
                foreach (NameProviderAttribute attribute in provider.GetCustomAttributes(typeof(NameProviderAttribute), false))
                {
                    if (attribute.Type == type && attribute.ObjectType == objType)
                    {
                        return (INameProvider)Activator.CreateInstance(provider, item);
                    }
                }
            }
            return null;
        }
    }
}
