// Stand-in for the host application: how the host hands named parameters to the properties of
// the objects it creates.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace torneTec.HostCoreServer.AssemblyLoad
{
    /// <summary>Names the parameter a property takes.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ParameterAttribute : Attribute
    {
        public ParameterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>Collects named parameters: ParameterCreator.Create.Add(name, value).Finish.</summary>
    public class ParameterCreator
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public static ParameterCreator Create
        {
            get { return new ParameterCreator(); }
        }

        public IDictionary<string, object> Finish
        {
            get { return parameters; }
        }

        public ParameterCreator Add(string name, object value)
        {
            parameters[name] = value;
            return this;
        }
    }

    public static class PropertySetter
    {
        /// <summary>
        /// Sets each [Parameter] property of the target whose parameter is given and whose type
        /// accepts the value; other properties keep their values.
        /// </summary>
        public static void Set(object target, IDictionary<string, object> parameters)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties())
            {
                ParameterAttribute parameter = property.GetCustomAttribute<ParameterAttribute>();
                object value;
                if (parameter != null && property.CanWrite && parameters.TryGetValue(parameter.Name, out value) &&
                    (value == null ? !property.PropertyType.IsValueType : property.PropertyType.IsInstanceOfType(value)))
                {
                    property.SetValue(target, value);
                }
            }
        }
    }
}
