// Stand-in for the hardware: a topology of hardware elements with its wiring, its file format,
// the hardware access, and the framework's topology builder and deserializer that work on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;

namespace torneTec.HostCoreServer.Stubs
{
    /// <summary>
    /// The elements of a system. Adding or removing an element, and routing it, raise
    /// TopologyModified. Routing wires every IO board signal to a pin of the connector.
    /// </summary>
    public class Topology : ITopology, IRunTask, ICloneable
    {
        private readonly HardwareAccess access = new HardwareAccess();
        private readonly List<HardwareObject> elements = new List<HardwareObject>();

        public Topology(string systemType)
        {
            SystemType = systemType;
        }

        public event EventHandler TopologyModified;

        public string SystemType { get; private set; }

        public bool Online { get; set; }

        public IHardwareAccess HardwareAccess
        {
            get { return access; }
        }

        public void Add(HardwareObject element)
        {
            element.Topology = this;
            elements.Add(element);
            RaiseModified();
        }

        public void Remove(ModulePosition position)
        {
            elements.RemoveAll(e => e.ModulePosition == position);
            RaiseModified();
        }

        public ICollection<IHardwareObject> GetElements(string moduleType = null)
        {
            return elements.Where(e => moduleType == null || e.ModulePosition.ModuleType == moduleType).ToList<IHardwareObject>();
        }

        public IHardwareObject GetHWObject(ModulePosition position)
        {
            return elements.FirstOrDefault(e => e.ModulePosition == position);
        }

        public IHardwareObject GetHWObject(IPinPosition pin)
        {
            return elements.FirstOrDefault(e => e.Signals.Any(s => s.Pin.Equals(pin)));
        }

        /// <summary>Rebuilds the wiring as the topology builder does.</summary>
        public void InitializeStructure()
        {
            foreach (HardwareObject connector in GetElements("CON"))
            {
                connector.Run("Init.InitModule");
            }
            Run("Undo.Init.Routing");
            foreach (HardwareObject unit in GetElements("Unit"))
            {
                unit.Run("Init.Routing");
            }
        }

        /// <summary>"Undo.Init.Routing" takes every wire away.</summary>
        public void Run(string task, IDictionary<string, object> data = null)
        {
            if (task == "Undo.Init.Routing")
            {
                foreach (HardwareObject element in elements)
                {
                    foreach (ISignal signal in element.Signals)
                    {
                        signal.Connected.Clear();
                    }
                }
            }
        }

        public void Stop(string task)
        {
        }

        /// <summary>An offline copy with the same elements, wired anew.</summary>
        public object Clone()
        {
            Topology copy = new Topology(SystemType);
            foreach (HardwareObject element in elements)
            {
                element.Clone(element.ModulePosition, copy);
            }
            copy.InitializeStructure();
            return copy;
        }

        public void Save(Stream stream)
        {
            new XElement("Topology", new XAttribute("System", SystemType), elements.Select(ToXml)).Save(stream);
        }

        internal static Topology Load(Stream stream)
        {
            XElement xml = XElement.Load(stream);
            Topology topology = new Topology((string)xml.Attribute("System"));
            foreach (XElement element in xml.Elements("Element"))
            {
                topology.Add(FromXml(element));
            }
            Dictionary<string, ISignal> signals = topology.elements.SelectMany(e => e.Signals).ToDictionary(s => s.Pin.Id);
            foreach (XElement signal in xml.Descendants().Where(x => x.Attribute("Connected") != null))
            {
                foreach (string id in ((string)signal.Attribute("Connected")).Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    signals[(string)signal.Attribute("Id")].Connected.Add(signals[id]);
                }
            }
            return topology;
        }

        /// <summary>Wires the signals of the IO boards, in slot order, to connector pins "X&lt;slot&gt;.&lt;n&gt;".</summary>
        internal void Route()
        {
            HardwareObject connector = elements.FirstOrDefault(e => e.ModulePosition.ModuleType == "CON");
            if (connector == null)
            {
                return;
            }
            foreach (HardwareObject board in elements.Where(e => e.ModulePosition.ModuleType == "IONode").OrderBy(e => e.ModulePosition.Slot))
            {
                uint slot = board.ModulePosition.Slot;
                uint number = 0;
                foreach (Signal signal in board.Channels.SelectMany(c => c.Signals))
                {
                    number++;
                    Signal pin = new Signal(string.Format("X{0}.{1}", slot, number),
                        new PinPosition(string.Format("CON.{0}.{1}", slot, number), number, "Connector"));
                    connector.ConnectorPins.Add(pin);
                    pin.Connected.Add(signal);
                    signal.Connected.Add(pin);
                }
            }
            RaiseModified();
        }

        private void RaiseModified()
        {
            if (TopologyModified != null)
            {
                TopologyModified(this, EventArgs.Empty);
            }
        }

        private static XElement ToXml(HardwareObject element)
        {
            ModulePosition p = element.ModulePosition;
            return new XElement("Element",
                new XAttribute("Type", p.ModuleType),
                new XAttribute("Position", string.Join(",", p.System, p.Rack, p.Layer, p.Board, p.Slot, p.DSNumber)),
                new XAttribute("Name", element.Name),
                new XAttribute("Configurable", element.Configurable),
                XmlValues.ToXml("Properties", (DataNode)element.Properties),
                XmlValues.ToXml("Device", element.Device),
                element.Channels.Select(c => new XElement("Channel",
                    new XAttribute("Name", c.Name),
                    new XAttribute("Direction", c.Direction),
                    c.Signals.Select(s => new XElement("Signal", new XAttribute("Name", s.Name), new XAttribute("Type", s.Pin.Type), Wiring(s))))),
                element.ConnectorPins.Select(s => new XElement("Pin", new XAttribute("Name", s.Name), new XAttribute("Number", s.Pin.PinNumber),
                    new XAttribute("Type", s.Pin.Type), Wiring(s))));
        }

        /// <summary>The signal's pin id and the pin ids of the signals it is wired to.</summary>
        private static XAttribute[] Wiring(Signal signal)
        {
            return new[] { new XAttribute("Id", signal.Pin.Id), new XAttribute("Connected", string.Join(" ", signal.Connected.Select(c => c.Pin.Id))) };
        }

        private static HardwareObject FromXml(XElement xml)
        {
            uint[] p = ((string)xml.Attribute("Position")).Split(',').Select(uint.Parse).ToArray();
            ModulePosition position = new ModulePosition(p[0], p[1], p[2], p[3], p[4], p[5], (string)xml.Attribute("Type"));
            string name = (string)xml.Attribute("Name");
            HardwareObject element = new HardwareObject(position, name, XmlValues.FromXml(name, xml.Element("Properties")),
                (bool)xml.Attribute("Configurable"));
            element.Device.AddValues(XmlValues.FromXml(name, xml.Element("Device")));
            foreach (XElement channel in xml.Elements("Channel"))
            {
                HardwareChannel added = element.AddChannel((string)channel.Attribute("Name"), (string)channel.Attribute("Direction"));
                foreach (XElement signal in channel.Elements("Signal"))
                {
                    added.AddSignal((string)signal.Attribute("Name"), (string)signal.Attribute("Type"));
                }
            }
            foreach (XElement pin in xml.Elements("Pin"))
            {
                element.ConnectorPins.Add(new Signal((string)pin.Attribute("Name"),
                    new PinPosition((string)pin.Attribute("Id"), (uint)pin.Attribute("Number"), (string)pin.Attribute("Type"))));
            }
            return element;
        }
    }

    /// <summary>Typed values in XML: &lt;Value Path="Info\Name" Type="System.String"&gt;text&lt;/Value&gt;.</summary>
    internal static class XmlValues
    {
        internal static XElement ToXml(string name, DataNode node)
        {
            return new XElement(name, node.Select(v => Value("Value", new XAttribute("Path", v.Key), v.Value)));
        }

        internal static DataNode FromXml(string name, XElement xml)
        {
            DataNode node = new DataNode(name);
            foreach (XElement value in xml.Elements("Value"))
            {
                node.AddValue((string)value.Attribute("Path"), Read(value));
            }
            return node;
        }

        internal static XElement Value(string element, XAttribute name, object value)
        {
            return value == null ? new XElement(element, name)
                : new XElement(element, name, new XAttribute("Type", value.GetType().FullName), Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        internal static object Read(XElement value)
        {
            string type = (string)value.Attribute("Type");
            return type == null ? null : Convert.ChangeType(value.Value, Type.GetType(type), CultureInfo.InvariantCulture);
        }
    }

    public class HardwareAccess : IHardwareAccess
    {
        public event EventHandler<HardwareBusyEventArgs> HardwareBusy;

#pragma warning disable 67
        /// <summary>Raised by real hardware when the connected topology changes; never here.</summary>
        public event EventHandler TopologyChanged;
#pragma warning restore 67

        /// <summary>How many updates are open.</summary>
        public int UpdateDepth { get; private set; }

        public void BeginUpdate()
        {
            UpdateDepth++;
            if (HardwareBusy != null)
            {
                HardwareBusy(this, new HardwareBusyEventArgs());
            }
        }

        public void EndUpdate()
        {
            UpdateDepth--;
        }
    }

    /// <summary>
    /// The framework's topology builder: creates a topology with its System element, adds racks,
    /// units and connectors, and removes elements.
    /// </summary>
    public class HilTopologyBuilder : ITopologyBuilder
    {
        private string systemType;

        public ITopology Topology { get; private set; }

        public void SetSystemType(string systemType)
        {
            this.systemType = systemType;
        }

        public void SetTopology(ITopology topology)
        {
            Topology = topology;
        }

        public void CreateTopology(string name)
        {
            Topology topology = new Topology(systemType ?? name);
            topology.Add(new HardwareObject(new ModulePosition(1, 0, 0, 0, 0, 0, "System"), name, new DataNode(name), false));
            Topology = topology;
        }

        public void Remove(ModulePosition position)
        {
            ((Topology)Topology).Remove(position);
        }

        public void CreateRack(string name, ModulePosition position, object data)
        {
            Create(name, position);
        }

        public void CreateHardwareObject(string name, ModulePosition position, object data)
        {
            Create(name, position);
        }

        public void CreateConnector(string name, ModulePosition position, object data)
        {
            Create(name, position);
        }

        public IDeserializer GetDeserializer(string format)
        {
            return new TopologyDeserializer();
        }

        private void Create(string name, ModulePosition position)
        {
            ((Topology)Topology).Add(new HardwareObject(position, name, new DataNode(name), false));
        }
    }

    /// <summary>Reads the files that Topology.Save writes, with their connector pins and wiring.</summary>
    [Serializer("")]
    public class TopologyDeserializer : IDeserializer
    {
        public ITopology Deserialize(Stream stream)
        {
            return Topology.Load(stream);
        }

        public ITopology Deserialize(string file)
        {
            using (Stream stream = File.OpenRead(file))
            {
                return Deserialize(stream);
            }
        }
    }
}
