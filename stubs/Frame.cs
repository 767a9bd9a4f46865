// Stand-in for the host application: the hardware framework's types (positions, hardware objects,
// mementos, topologies, configuration elements and the plug-in points of the module).
using System;
using System.Collections.Generic;
using System.IO;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Where an element sits: system, rack, layer (unit), board, slot and, for IO channels, the
    /// channel number, with the DS number and module type of the element. Equal by value.
    /// </summary>
    public class ModulePosition
    {
        public ModulePosition(uint system, uint rack, uint layer, uint board, uint slot, uint dsNumber, string moduleType)
            : this(system, rack, layer, board, slot, dsNumber, moduleType, 0)
        {
        }

        public ModulePosition(uint system, uint rack, uint layer, uint board, uint slot, uint dsNumber, string moduleType, uint channel)
        {
            System = system;
            Rack = rack;
            Layer = layer;
            Board = board;
            Slot = slot;
            DSNumber = dsNumber;
            ModuleType = moduleType;
            Channel = channel;
        }

        public uint System { get; private set; }

        public uint Rack { get; private set; }

        public uint Layer { get; private set; }

        public uint Board { get; private set; }

        public uint Slot { get; private set; }

        public uint DSNumber { get; private set; }

        public string ModuleType { get; private set; }

        public uint Channel { get; private set; }

        /// <summary>The module type, under which plug-ins are registered.</summary>
        public string Type
        {
            get { return ModuleType; }
        }

        public string GetId()
        {
            return string.Format("{0}.{1}.{2}.{3}.{4}.{5}", System, Rack, Layer, Board, Slot, Channel);
        }

        public override bool Equals(object obj)
        {
            ModulePosition other = obj as ModulePosition;
            return other != null && other.System == System && other.Rack == Rack && other.Layer == Layer &&
                other.Board == Board && other.Slot == Slot && other.DSNumber == DSNumber &&
                other.ModuleType == ModuleType && other.Channel == Channel;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(System, Rack, Layer, Board, Slot, DSNumber, ModuleType, Channel);
        }

        public static bool operator ==(ModulePosition left, ModulePosition right)
        {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(ModulePosition left, ModulePosition right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return string.Format("{0} DS{1} ({2})", ModuleType, DSNumber, GetId());
        }
    }

    public class ModulePositionEventArgs : EventArgs
    {
        public ModulePositionEventArgs(ModulePosition position)
        {
            Position = position;
        }

        public ModulePosition Position { get; private set; }
    }

    public class HardwareBusyEventArgs : EventArgs
    {
    }

    public interface IHardwareObject
    {
        ModulePosition ModulePosition { get; }

        uint DSNumber { get; }

        /// <summary>Null for objects that have nothing to configure.</summary>
        IHWObjectConfiguration CreateConfigElement();

        IHWMemento GetMemento();
    }

    public interface IPrototypeContainer : IEnumerable<IHardwareObject>
    {
    }

    public interface IHWObjectCloneable
    {
        /// <summary>Places a copy of the object at the position in the topology.</summary>
        IHardwareObject Clone(ModulePosition position, ITopology topology);
    }

    public interface IHWSystemTreeItem
    {
        INode Properties { get; }
    }

    public interface IRunTask
    {
        void Run(string task, IDictionary<string, object> data = null);

        void Stop(string task);
    }

    public interface IModuleId
    {
        ModulePosition ModulePosition { get; }
    }

    public interface IStructureItem : ITreeItem
    {
        ModulePosition ModulePosition { get; }
    }

    public interface IDisplayItemEvent
    {
        event EventHandler<ModulePositionEventArgs> DataChanged;
    }

    public interface ITopologyGetter
    {
        ITopology HWTopology { get; }
    }

    public interface ITopology
    {
        event EventHandler TopologyModified;

        bool Online { get; }

        IHardwareAccess HardwareAccess { get; }

        /// <summary>The elements of the module type, or all elements for null.</summary>
        ICollection<IHardwareObject> GetElements(string moduleType = null);

        IHardwareObject GetHWObject(ModulePosition position);

        /// <summary>The element one of whose signals sits on the pin.</summary>
        IHardwareObject GetHWObject(IPinPosition pin);

        void InitializeStructure();

        void Save(Stream stream);
    }

    public interface IHardwareAccess
    {
        event EventHandler<HardwareBusyEventArgs> HardwareBusy;

        event EventHandler TopologyChanged;

        void BeginUpdate();

        void EndUpdate();
    }

    /// <summary>A data model node: its values enumerate as backslash separated paths.</summary>
    public interface INode : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>Sets the value at the path, creating the value and its nodes where missing.</summary>
        void AddValue(string path, object value);
    }

    public interface IValue
    {
    }

    /// <summary>What the host knows of a hardware element; it enumerates the element's parameters.</summary>
    public interface IHWMemento : IEnumerable<KeyValuePair<string, object>>
    {
        ModulePosition ModulePosition { get; }

        string Name { get; }

        INode Properties { get; }
    }

    public interface IIONodeMemento : IHWMemento
    {
        IEnumerable<IIOComponentMemento> Components { get; }
    }

    public interface IIOComponentMemento
    {
        IEnumerable<IIOChannelMemento> Channels { get; }
    }

    public interface IIOChannelMemento : IHWMemento
    {
        int SignalCount { get; }

        IEnumerable<IIOSignalMemento> Signals { get; }
    }

    public interface ISignalMemento
    {
        string Name { get; }

        IPinPosition Pin { get; }
    }

    public interface IIOSignalMemento : ISignalMemento
    {
    }

    public interface IPinPosition
    {
        string Id { get; }

        uint PinNumber { get; }

        string Type { get; }
    }

    public interface ISignal
    {
        string Name { get; }

        IPinPosition Pin { get; }

        ICollection<ISignal> Connected { get; }
    }

    public interface IIONode
    {
        IEnumerable<ISignal> Signals { get; }
    }

    public interface IMementoContainer
    {
        void AddMemento(IHWMemento memento);

        IHWMemento GetMemento(ModulePosition position);
    }

    public interface IHWObjectConfiguration
    {
        ModulePosition ModulePosition { get; }

        string Name { get; }

        INode ConfigData { get; }

        INode Properties { get; }

        /// <summary>Runs a task such as "Read.Configuration" or "Write.Configuration" on the hardware.</summary>
        void InitStructure(string task, IHardwareObject hardwareObject);
    }

    public interface IModuleConfiguration : IHWObjectConfiguration
    {
        ICollection<IModulePort> ModulePorts { get; }

        IList<IModuleChannel> Channels { get; }
    }

    public interface IModuleChannel
    {
        uint ChannelNo { get; }

        string Name { get; }

        INode ConfigData { get; }

        ICollection<IModulePort> ModulePorts { get; }
    }

    public interface IModulePort
    {
        SignalPosition SignalPosition { get; }

        INode Properties { get; }
    }

    public interface IConnectorPort
    {
        SignalPosition Position { get; }

        INode Properties { get; }
    }

    public interface IModulePositionCompare
    {
        ModulePosition GetParent(IEnumerable<ModulePosition> positions, ModulePosition position);

        IList<ModulePosition> GetDirectSubelements(IEnumerable<ModulePosition> positions, ModulePosition position);

        IEnumerable<ModulePosition> GetCompleteTreePart(IEnumerable<ModulePosition> positions, ModulePosition position);
    }

    public interface IBlockWrapper
    {
    }

    public interface IConfigurationItemCreator
    {
        IStructureItem CreateChannelTreeItem(IHWMemento memento);

        IBlockWrapper CreateConfigurationElement(IHardwareObject obj);

        IStructureItem CreateRootItem(IHWMemento obj);

        IStructureItem CreateTreeItem(IHWMemento obj);
    }

    public interface ITreeCreator
    {
        IDictionary<ModulePosition, IStructureItem> CreateTreeItems(ITopology topology, IConfigurationItemCreator creator);

        IDictionary<ModulePosition, IStructureItem> CreateTreeItems(IHWMemento memento, IConfigurationItemCreator creator);

        IStructureItem CreateTreeItem(IHWMemento memento, IConfigurationItemCreator creator);
    }

    public interface INameProvider
    {
        event EventHandler Changed;

        string GetName();

        string GetName(string property);
    }

    public interface IPluginLoader
    {
        bool IsPluginInstalled(ModulePosition position);
    }

    /// <summary>Marks the tree creator of an application type.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TreeCreatorAttribute : Attribute
    {
        public TreeCreatorAttribute(string application)
        {
            Application = application;
        }

        public string Application { get; private set; }
    }

    /// <summary>Marks a data storage service, such as the "DataModel" node creator.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataStorageAttribute : Attribute
    {
        public DataStorageAttribute(string storage)
        {
            Storage = storage;
        }

        public string Storage { get; private set; }
    }

    /// <summary>Marks the plug-in loader of a module type.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class PluginLoaderAttribute : Attribute
    {
        public PluginLoaderAttribute(string moduleType)
        {
            ModuleType = moduleType;
        }

        public string ModuleType { get; private set; }
    }

    /// <summary>Marks a name provider for a module type and, for blocks, an object type.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NameProviderAttribute : Attribute
    {
        public string Type { get; set; }

        public string ObjectType { get; set; }
    }
}

namespace torneTec.HostCoreServer.HWSystem.Frame.Builder
{
    public interface ITopologyBuilder
    {
        ITopology Topology { get; }

        void SetSystemType(string systemType);

        void SetTopology(ITopology topology);

        void CreateTopology(string name);

        void Remove(ModulePosition position);

        void CreateRack(string name, ModulePosition position, object data);

        void CreateHardwareObject(string name, ModulePosition position, object data);

        void CreateConnector(string name, ModulePosition position, object data);

        IDeserializer GetDeserializer(string format);
    }

    public interface INodeCreator
    {
        INode CreateNode(string name);
    }

    public interface IDeserializer
    {
        ITopology Deserialize(Stream stream);

        ITopology Deserialize(string file);
    }

    /// <summary>Marks a topology deserializer for a format; "" is the default format.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SerializerAttribute : Attribute
    {
        public SerializerAttribute(string format)
        {
            Format = format;
        }

        public string Format { get; private set; }
    }
}
