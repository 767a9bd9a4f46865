// Stand-in for the host application: the host's class loader and its singleton registry. Classes
// are found in the loaded assemblies that build on the host (this one, the plug-ins and their
// callers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace torneTec.HostCoreServer
{
    public static class AssemblyLoader
    {
        /// <summary>Creates the first class that implements T.</summary>
        public static T CreateObject<T>() where T : class
        {
            return Create<T>(Implementations(typeof(T)).FirstOrDefault());
        }

        /// <summary>
        /// Creates the class with the given full name or, when the name is an interface, its
        /// first implementation.
        /// </summary>
        public static T CreateObject<T>(string typeName) where T : class
        {
            Type type = Types().FirstOrDefault(t => t.FullName == typeName);
            if (type != null && type.IsInterface)
            {
                type = Implementations(type).FirstOrDefault();
            }
            return Create<T>(type);
        }

        public static T CreateObjectHavingAttribute<T>(Attribute attribute) where T : class
        {
            return Create<T>(HavingAttribute(typeof(T), attribute).FirstOrDefault());
        }

        public static IList<T> CreateObjectsHavingAttribute<T>(Attribute attribute) where T : class
        {
            return HavingAttribute(typeof(T), attribute).Select(Create<T>).ToList();
        }

        internal static IEnumerable<Type> Implementations(Type type)
        {
            return Types().Where(t => t.IsClass && !t.IsAbstract && type.IsAssignableFrom(t));
        }

        /// <summary>Classes implementing the type with an attribute that matches the given one.</summary>
        private static IEnumerable<Type> HavingAttribute(Type type, Attribute attribute)
        {
            return Implementations(type).Where(t => t.GetCustomAttributes(attribute.GetType(), false)
                .Cast<Attribute>().Any(a => a.Match(attribute)));
        }

        private static T Create<T>(Type type) where T : class
        {
            return type == null ? null : Activator.CreateInstance(type, true) as T;
        }

        private static IEnumerable<Type> Types()
        {
            return HostAssemblies().SelectMany(a => a.GetTypes());
        }

        /// <summary>
        /// The loaded assemblies that reference the host, with the host assemblies they reference,
        /// as the host loads its plug-ins.
        /// </summary>
        private static List<Assembly> HostAssemblies()
        {
            Assembly host = typeof(AssemblyLoader).Assembly;
            List<Assembly> result = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == host || BuildsOn(a, host)).ToList();
            foreach (Assembly assembly in result.ToArray())
            {
                foreach (AssemblyName name in assembly.GetReferencedAssemblies().Where(n => !n.Name.StartsWith("System")))
                {
                    Assembly referenced = Assembly.Load(name);
                    if (BuildsOn(referenced, host) && !result.Contains(referenced))
                    {
                        result.Add(referenced);
                    }
                }
            }
            return result.OrderBy(a => a.GetName().Name).ToList();
        }

        private static bool BuildsOn(Assembly assembly, Assembly host)
        {
            return assembly.GetReferencedAssemblies().Any(n => n.Name == host.GetName().Name);
        }
    }

    /// <summary>Marks the class that Singleton creates for the interfaces it implements.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonAttribute : Attribute
    {
    }

    /// <summary>The host's singletons: objects registered by name, and [Singleton] classes.</summary>
    public static class Singleton
    {
        private static readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        public static void Register(string name, object instance)
        {
            lock (objects)
            {
                objects[name] = instance;
            }
        }

        public static void Remove(string name)
        {
            lock (objects)
            {
                objects.Remove(name);
            }
        }

        public static T GetObject<T>(string name) where T : class
        {
            lock (objects)
            {
                object instance;
                objects.TryGetValue(name, out instance);
                return instance as T;
            }
        }

        /// <summary>
        /// A registered object that implements T, else the [Singleton] class implementing T, which
        /// is created once. Null when there is neither.
        /// </summary>
        public static T GetObject<T>() where T : class
        {
            lock (objects)
            {
                T instance = objects.Values.OfType<T>().FirstOrDefault();
                if (instance == null)
                {
                    Type type = AssemblyLoader.Implementations(typeof(T))
                        .FirstOrDefault(t => t.IsDefined(typeof(SingletonAttribute), false));
                    if (type != null)
                    {
                        instance = (T)Activator.CreateInstance(type, true);
                        objects[type.FullName] = instance;
                    }
                }
                return instance;
            }
        }
    }
}
