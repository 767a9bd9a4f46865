// Stand-in for the host application: its logger, and the module's data storage and hardware
// library interfaces.
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Log
{
    public interface ILogger
    {
        void Debug(string message);

        void Warn(string message);
    }

    /// <summary>Keeps every logged line, e.g. "WARN HardwareLibrary: ...", in Entries.</summary>
    public static class LoggerFactory
    {
        private static readonly List<string> entries = new List<string>();

        public static IList<string> Entries
        {
            get
            {
                lock (entries)
                {
                    return entries.ToArray();
                }
            }
        }

        public static ILogger GetLogger(Type type)
        {
            return new Logger(type.Name);
        }

        private class Logger : ILogger
        {
            private readonly string category;

            internal Logger(string category)
            {
                this.category = category;
            }

            public void Debug(string message)
            {
                Write("DEBUG", message);
            }

            public void Warn(string message)
            {
                Write("WARN", message);
            }

            private void Write(string level, string message)
            {
                lock (entries)
                {
                    entries.Add(string.Format("{0} {1}: {2}", level, category, message));
                }
            }
        }
    }
}

namespace torneTec.HostCoreServer.HWSystem.DataStorage
{
    public interface IDataModelNode : INode
    {
        IConsistentNode ConsistentNode { get; }
    }

    public interface IDataModelValue : IValue
    {
        IConsistentValue ConsistentValue { get; }
    }
}

namespace torneTec.HostCoreServer.HWSystem.HWLib
{
    /// <summary>A hardware library: per system, the elements it offers.</summary>
    public interface IHWLib
    {
        IHWLib this[string system] { get; }

        IList<IHardwareObject> GetAllElements();
    }
}
