// Stand-in for the hardware: elements of a topology (racks, units, connectors, processor and IO
// boards) with their channels, signals and pins, and the configuration elements they create.
// Each element is its own memento.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.Stubs
{
    public class HardwareObject : IHardwareObject, IHWObjectCloneable, IRunTask, IHWSystemTreeItem, IIONode,
        IIONodeMemento, IIOComponentMemento
    {
        private readonly List<HardwareChannel> channels = new List<HardwareChannel>();
        private readonly List<Signal> connectorPins = new List<Signal>();
        private readonly DataNode properties;

        /// <param name="configurable">Whether the element creates a configuration element.</param>
        public HardwareObject(ModulePosition position, string name, DataNode properties, bool configurable)
        {
            ModulePosition = position;
            Name = name;
            this.properties = properties;
            Configurable = configurable;
            Device = new DataNode(name);
            Tasks = new List<string>();
        }

        public ModulePosition ModulePosition { get; private set; }

        public uint DSNumber
        {
            get { return ModulePosition.DSNumber; }
        }

        public string Name { get; private set; }

        public INode Properties
        {
            get { return properties; }
        }

        public bool Configurable { get; private set; }

        /// <summary>The configuration held by the device itself.</summary>
        public DataNode Device { get; private set; }

        public IList<HardwareChannel> Channels
        {
            get { return channels; }
        }

        /// <summary>Every task run ("Stop " and the task for a stopped one), in order.</summary>
        public IList<string> Tasks { get; private set; }

        /// <summary>The data the last task was run with.</summary>
        public IDictionary<string, object> LastData { get; private set; }

        public Topology Topology { get; internal set; }

        /// <summary>An IO board's signals, or a connector's pins.</summary>
        public IEnumerable<ISignal> Signals
        {
            get { return ModulePosition.ModuleType == "CON" ? connectorPins : channels.SelectMany(c => c.Signals).Cast<ISignal>(); }
        }

        IEnumerable<IIOComponentMemento> IIONodeMemento.Components
        {
            get { return new IIOComponentMemento[] { this }; }
        }

        IEnumerable<IIOChannelMemento> IIOComponentMemento.Channels
        {
            get { return channels; }
        }

        internal IList<Signal> ConnectorPins
        {
            get { return connectorPins; }
        }

        public HardwareChannel AddChannel(string name, string direction)
        {
            HardwareChannel channel = new HardwareChannel(ModulePosition, (uint)channels.Count + 1, name, direction);
            channels.Add(channel);
            return channel;
        }

        public IHardwareObject Clone(ModulePosition position, ITopology topology)
        {
            HardwareObject copy = new HardwareObject(position, Name, properties.Copy(), Configurable);
            copy.Device = Device.Copy();
            foreach (HardwareChannel channel in channels)
            {
                HardwareChannel channelCopy = copy.AddChannel(channel.Name, channel.Direction);
                foreach (Signal signal in channel.Signals)
                {
                    channelCopy.AddSignal(signal.Name, signal.Pin.Type);
                }
            }
            ((Topology)topology).Add(copy);
            return copy;
        }

        public IHWObjectConfiguration CreateConfigElement()
        {
            return Configurable ? new ModuleConfiguration(this) : null;
        }

        public IHWMemento GetMemento()
        {
            return this;
        }

        /// <summary>"Init.InitModule" clears a connector's pins; "Init.Routing" routes the topology.</summary>
        public void Run(string task, IDictionary<string, object> data = null)
        {
            Tasks.Add(task);
            LastData = data;
            if (task == "Init.InitModule")
            {
                connectorPins.Clear();
            }
            else if (task == "Init.Routing" && Topology != null)
            {
                Topology.Route();
            }
        }

        public void Stop(string task)
        {
            Tasks.Add("Stop " + task);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>An IO channel of a board, addressed on the IOCNET as "unit.slot.channel".</summary>
    public class HardwareChannel : IIOChannelMemento
    {
        private readonly DataNode properties;
        private readonly List<Signal> signals = new List<Signal>();

        internal HardwareChannel(ModulePosition board, uint number, string name, string direction)
        {
            ModulePosition = new ModulePosition(board.System, board.Rack, board.Layer, board.Board, board.Slot,
                board.DSNumber, "IOChannel", number);
            Name = name;
            Direction = direction;
            properties = new DataNode(name);
            properties.AddValue("Info\\Name", name);
            properties.AddValue("IOCNET_ADDRESS", string.Format("{0}.{1}.{2}", board.Layer, board.Slot, number));
        }

        public ModulePosition ModulePosition { get; private set; }

        public string Name { get; private set; }

        /// <summary>"IN" or "OUT".</summary>
        public string Direction { get; private set; }

        public INode Properties
        {
            get { return properties; }
        }

        public IList<Signal> Signals
        {
            get { return signals; }
        }

        public int SignalCount
        {
            get { return signals.Count; }
        }

        IEnumerable<IIOSignalMemento> IIOChannelMemento.Signals
        {
            get { return signals; }
        }

        public HardwareChannel AddSignal(string name, string pinType)
        {
            uint number = (uint)signals.Count + 1;
            string id = string.Format("IO{0}.{1}.{2}", ModulePosition.Slot, ModulePosition.Channel, number);
            signals.Add(new Signal(name, new PinPosition(id, number, pinType)));
            return this;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A signal on a pin, with the signals it is wired to.</summary>
    public class Signal : ISignal, IIOSignalMemento
    {
        private readonly List<ISignal> connected = new List<ISignal>();

        public Signal(string name, IPinPosition pin)
        {
            Name = name;
            Pin = pin;
        }

        public string Name { get; private set; }

        public IPinPosition Pin { get; private set; }

        public ICollection<ISignal> Connected
        {
            get { return connected; }
        }
    }

    /// <summary>A pin, equal to another pin with the same id.</summary>
    public class PinPosition : IPinPosition
    {
        public PinPosition(string id, uint pinNumber, string type)
        {
            Id = id;
            PinNumber = pinNumber;
            Type = type;
        }

        public string Id { get; private set; }

        public uint PinNumber { get; private set; }

        public string Type { get; private set; }

        public override bool Equals(object obj)
        {
            PinPosition other = obj as PinPosition;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    /// <summary>
    /// A board's configuration: a copy of the device's values that "Read.Configuration" refreshes
    /// from the device and "Write.Configuration" writes to it.
    /// </summary>
    public class ModuleConfiguration : IModuleConfiguration
    {
        private readonly DataNode configData;

        internal ModuleConfiguration(HardwareObject hardware)
        {
            ModulePosition = hardware.ModulePosition;
            Name = hardware.Name;
            Properties = hardware.Properties;
            configData = hardware.Device.Copy();
            Channels = hardware.Channels.Select(c => (IModuleChannel)new ModuleChannel(c)).ToList();
            ModulePorts = new List<IModulePort>();
        }

        public ModulePosition ModulePosition { get; private set; }

        public string Name { get; private set; }

        public INode ConfigData
        {
            get { return configData; }
        }

        public INode Properties { get; private set; }

        public IList<IModuleChannel> Channels { get; private set; }

        public ICollection<IModulePort> ModulePorts { get; private set; }

        public void InitStructure(string task, IHardwareObject hardwareObject)
        {
            HardwareObject hardware = (HardwareObject)hardwareObject;
            hardware.Tasks.Add(task);
            if (task == "Read.Configuration")
            {
                configData.AddValues(hardware.Device);
            }
            else if (task == "Write.Configuration")
            {
                hardware.Device.AddValues(configData);
            }
        }
    }

    public class ModuleChannel : IModuleChannel
    {
        private readonly DataNode configData;

        internal ModuleChannel(HardwareChannel channel)
        {
            ChannelNo = channel.ModulePosition.Channel;
            Name = channel.Name;
            configData = new DataNode(channel.Name);
            configData.AddValue("Configuration\\GlobalConfiguration\\Name", channel.Name);
            ModulePorts = channel.Signals.Select(s => (IModulePort)new ModulePort(s, channel.Direction)).ToList();
        }

        public uint ChannelNo { get; private set; }

        public string Name { get; private set; }

        public INode ConfigData
        {
            get { return configData; }
        }

        public ICollection<IModulePort> ModulePorts { get; private set; }
    }

    /// <summary>The port of a signal; its type is the signal's pin type.</summary>
    public class ModulePort : IModulePort
    {
        private readonly DataNode properties;

        internal ModulePort(Signal signal, string direction)
        {
            SignalPosition = new SignalPosition(signal.Pin.Type);
            properties = new DataNode(signal.Name);
            properties.AddValue("Name", signal.Name);
            properties.AddValue("Direction", direction);
            properties.AddValue("OwnType", signal.Pin.Type);
            properties.AddValue("Width", 1);
        }

        public SignalPosition SignalPosition { get; private set; }

        public INode Properties
        {
            get { return properties; }
        }
    }
}
