/*
 * Saves and restores the configuration of one module block through serialize nodes. Serialize
 * writes a "ModuleBlock" node. Deserialize reads the same layout into StoredConfiguration,
 * StoredChannel and StoredPort objects. Positions and element lookups go through
 * ApplicationSerializer, and values are saved as the elements of a "ConfigData" child node. The
 * reader relies on the child node names the writer uses: "Position", "ConfigData", "Port" and
 * "Channel".
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Serialization
{
    /// <summary>
    /// Saves a module block: a "ModuleBlock" node with its position, the values of its
    /// configuration data, its ports and, per channel, the channel's number, name, values and
    /// ports. A port is saved with its type and the values of its properties.
    /// </summary>
    public class ConfigurationSerializer
    {
        private const string ChannelNode = "Channel";
        private const string ConfigDataNode = "ConfigData";
        private const string PortNode = "Port";

        /// <summary>
        /// The configuration element saved in the node, named after the memento of its position;
        /// null for a node that holds no position.
        /// </summary>
        public IHWObjectConfiguration Deserialize(ICoreSerializeNode node, IMementoContainer mementos)
        {
            // The position comes from the first "Position" child, which Serialize writes before
            // anything else.
            ICoreSerializeNode positionNode = ApplicationSerializer.GetNode(node, "Position");
            ModulePosition position = positionNode == null ? null : ApplicationSerializer.ReadPosition(positionNode);
            if (position == null)
            {
                return null;
            }
            // The memento for the configuration is looked up in the container by the position just
            // read.
            StoredConfiguration configuration = new StoredConfiguration(position, mementos.GetMemento(position));
            ReadValues(ApplicationSerializer.GetNode(node, ConfigDataNode), configuration.ConfigData);
            ReadPorts(node, configuration.ModulePorts);
            // Only children named "Channel" are read here; the Position, ConfigData and Port
            // children were handled above.
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                ICoreSerializeNode channelNode = node.Nodes.Item(i);
                if (channelNode.Name == ChannelNode)
                {
                    IDictionary<string, object> elements = ApplicationSerializer.GetElements(channelNode);
                    // ChannelNo must read back as a uint and Name as a string, matching what
                    // Serialize writes.
                    StoredChannel channel = new StoredChannel((uint)elements["ChannelNo"], (string)elements["Name"]);
                    ReadValues(ApplicationSerializer.GetNode(channelNode, ConfigDataNode), channel.ConfigData);
                    ReadPorts(channelNode, channel.ModulePorts);
                    configuration.Channels.Add(channel);
                }
            }
            return configuration;
        }

        /// <summary>
        /// The node written for the configuration, or null when it has no configuration data.
        /// </summary>
        public ICoreSerializeNode Serialize(IHWObjectConfiguration configuration, IHWMemento memento, ICoreSerializeNode parent)
        {
            // Without configuration data nothing is written and null is returned, even if the
            // configuration has ports or channels.
            if (configuration.ConfigData == null)
            {
                return null;
            }
            ICoreSerializeNode node = parent.Nodes.Create("ModuleBlock");
            ApplicationSerializer.WritePosition(node, configuration.ModulePosition);
            WriteValues(node, configuration.ConfigData);
            // Only an IModuleConfiguration gets ports and channels saved; any other configuration
            // is saved with just its position and values.
            IModuleConfiguration module = configuration as IModuleConfiguration;
            if (module != null)
            {
                WritePorts(node, module.ModulePorts);
                foreach (IModuleChannel channel in module.Channels)
                {
                    ICoreSerializeNode channelNode = node.Nodes.Create(ChannelNode);
                    channelNode.Elements.Add("ChannelNo", channel.ChannelNo);
                    channelNode.Elements.Add("Name", channel.Name);
                    WriteValues(channelNode, channel.ConfigData);
                    WritePorts(channelNode, channel.ModulePorts);
                }
            }
            return node;
        }

        private static void ReadPorts(ICoreSerializeNode node, ICollection<IModulePort> ports)
        {
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                ICoreSerializeNode portNode = node.Nodes.Item(i);
                if (portNode.Name == PortNode)
                {
                    // A port is rebuilt from its PortType element and then its property values.
                    StoredPort port = new StoredPort((string)ApplicationSerializer.GetElements(portNode)["PortType"]);
                    ReadValues(ApplicationSerializer.GetNode(portNode, ConfigDataNode), port.Properties);
                    ports.Add(port);
                }
            }
        }

        private static void WritePorts(ICoreSerializeNode parent, IEnumerable<IModulePort> ports)
        {
            foreach (IModulePort port in ports)
            {
                ICoreSerializeNode node = parent.Nodes.Create(PortNode);
                node.Elements.Add("PortType", port.SignalPosition.PortType);
                WriteValues(node, port.Properties);
            }
        }

        private static void ReadValues(ICoreSerializeNode node, INode target)
        {
            if (node != null && target != null)
            {
                // Values are copied by element name through StoredConfiguration.Copy; a missing
                // node or target leaves the target as it is.
                StoredConfiguration.Copy(ApplicationSerializer.GetElements(node), target);
            }
        }

        private static void WriteValues(ICoreSerializeNode parent, INode values)
        {
            if (values != null)
            {
                ICoreSerializeNode node = parent.Nodes.Create(ConfigDataNode);
                // Each key becomes an element name, so GetElements turns the node back into the
                // same name/value pairs when it is read.
                foreach (KeyValuePair<string, object> value in values)
                {
                    node.Elements.Add(value.Key, value.Value);
                }
            }
        }
    }
}
