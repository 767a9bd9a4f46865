using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Serialization
{
    /// <summary>
    /// A configuration element read back from a saved module block. Its data nodes come from the
    /// data model's node creator; its name and properties from the memento of its position. Tasks
    /// run through a configuration element that the hardware object creates, carrying these
    /// values to it and back.
    /// </summary>
    internal class StoredConfiguration : IModuleConfiguration
    {
        private readonly IHWMemento memento;

        internal StoredConfiguration(ModulePosition position, IHWMemento memento)
        {
            this.memento = memento;
            ModulePosition = position;
            ConfigData = CreateNode(memento.Name);
            Channels = new List<IModuleChannel>();
            ModulePorts = new List<IModulePort>();
        }

        public ModulePosition ModulePosition { get; private set; }

        public string Name
        {
            get { return memento.Name; }
        }

        public INode ConfigData { get; private set; }

        public INode Properties
        {
            get { return memento.Properties; }
        }

        public IList<IModuleChannel> Channels { get; private set; }

        public ICollection<IModulePort> ModulePorts { get; private set; }

        public void InitStructure(string task, IHardwareObject hardwareObject)
        {
            IHWObjectConfiguration configuration = hardwareObject.CreateConfigElement();
            if (configuration != null && ConfigData != null)
            {
                Copy(ConfigData, configuration.ConfigData);
                configuration.InitStructure(task, hardwareObject);
                Copy(configuration.ConfigData, ConfigData);
            }
        }

        /// <summary>
        /// Null when no data model node creator is installed.
        /// </summary>
        internal static INode CreateNode(string name)
        {
            INodeCreator creator = AssemblyLoader.CreateObjectHavingAttribute<INodeCreator>(new DataStorageAttribute("DataModel"));
            return creator == null ? null : creator.CreateNode(name);
        }

        /// <summary>
        /// Sets each of the values in the target node.
        /// </summary>
        internal static void Copy(IEnumerable<KeyValuePair<string, object>> values, INode target)
        {
            foreach (KeyValuePair<string, object> value in values)
            {
                target.AddValue(value.Key, value.Value);
            }
        }
    }

    internal class StoredChannel : IModuleChannel
    {
        internal StoredChannel(uint channelNo, string name)
        {
            ChannelNo = channelNo;
            Name = name;
            ConfigData = StoredConfiguration.CreateNode(name);
            ModulePorts = new List<IModulePort>();
        }

        public uint ChannelNo { get; private set; }

        public string Name { get; private set; }

        public INode ConfigData { get; private set; }

        public ICollection<IModulePort> ModulePorts { get; private set; }
    }

    internal class StoredPort : IModulePort
    {
        internal StoredPort(string portType)
        {
            SignalPosition = new SignalPosition(portType);
            Properties = StoredConfiguration.CreateNode(portType);
        }

        public SignalPosition SignalPosition { get; private set; }

        public INode Properties { get; private set; }
    }
}
