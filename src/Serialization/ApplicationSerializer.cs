/*
 * Writes module positions and used-channel flags into serialize nodes and reads them back.
 * WritePosition stores a position as one "Position" node with eight named elements, and
 * ReadPosition rebuilds it from those names. GetNode and GetElements are small lookup helpers that
 * ConfigurationSerializer also uses. Used channels are saved as "Channel" elements holding channel
 * numbers under a "UsedChannels" node, and are matched by number when read.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Serialization
{
    /// <summary>
    /// Saves the application's state: module positions, one "Position" node each, and which
    /// channels of a block are used.
    /// </summary>
    public class ApplicationSerializer
    {
        private const string PositionNode = "Position";
        private const string UsedChannelsNode = "UsedChannels";

        /// <summary>
        /// Hands each position saved under the node to select, in the saved order.
        /// </summary>
        public void Deserialize(Action<ModulePosition> select, ICoreSerializeNode node, IMementoContainer mementos)
        {
            // Child nodes are visited by index, and any child that is not a "Position" node is
            // skipped because ReadPosition returns null for it.
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                ModulePosition position = ReadPosition(node.Nodes.Item(i));
                if (position != null)
                {
                    select(position);
                }
            }
        }

        /// <summary>
        /// Marks the block's channels that were saved as used.
        /// </summary>
        public void Deserialize(BlockWrapper block, ICoreSerializeNode node)
        {
            // If the node has no UsedChannels child, nothing is marked. Channels are only ever set
            // to used here and never cleared.
            ICoreSerializeNode used = GetNode(node, UsedChannelsNode);
            if (used == null)
            {
                return;
            }
            // Contains compares boxed values with Equals, so a saved number matches only if it
            // reads back with the same type as ChannelNo.
            List<object> channelNumbers = new List<object>();
            for (int i = 0; i < used.Elements.Count; i++)
            {
                channelNumbers.Add(used.Elements.Item(i).Value);
            }
            // Each sub block is cast to ModuleChannelWrapper by the foreach loop.
            foreach (ModuleChannelWrapper channel in block.SubBlocks)
            {
                if (channelNumbers.Contains(channel.Channel.ChannelNo))
                {
                    channel.IsUsed = true;
                }
            }
        }

        public void Serialize(IEnumerable<ModulePosition> positions, ICoreSerializeNode node, IMementoContainer mementos)
        {
            foreach (ModulePosition position in positions)
            {
                WritePosition(node, position);
            }
        }

        public void Serialize(BlockWrapper block, ICoreSerializeNode node)
        {
            // The UsedChannels node is written even when no channel is used; such an empty node
            // marks nothing when read back.
            ICoreSerializeNode used = node.Nodes.Create(UsedChannelsNode);
            foreach (ModuleChannelWrapper channel in block.SubBlocks)
            {
                if (channel.IsUsed)
                {
                    used.Elements.Add("Channel", channel.Channel.ChannelNo);
                }
            }
        }

        /// <summary>
        /// The first child node of that name, or null.
        /// </summary>
        internal static ICoreSerializeNode GetNode(ICoreSerializeNode node, string name)
        {
            // Only the first child with that name is returned; later children with the same name
            // are ignored.
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                if (node.Nodes.Item(i).Name == name)
                {
                    return node.Nodes.Item(i);
                }
            }
            return null;
        }

        /// <summary>
        /// The element values of the node by name.
        /// </summary>
        internal static IDictionary<string, object> GetElements(ICoreSerializeNode node)
        {
            Dictionary<string, object> elements = new Dictionary<string, object>();
            for (int i = 0; i < node.Elements.Count; i++)
            {
                // If two elements share a name, the later value replaces the earlier one.
                elements[node.Elements.Item(i).Name] = node.Elements.Item(i).Value;
            }
            return elements;
        }

        internal static void WritePosition(ICoreSerializeNode parent, ModulePosition position)
        {
            ICoreSerializeNode node = parent.Nodes.Create(PositionNode);
            // These element names are the keys ReadPosition looks up, so the two methods must be
            // changed together.
            node.Elements.Add("System", position.System);
            node.Elements.Add("Rack", position.Rack);
            node.Elements.Add("Layer", position.Layer);
            node.Elements.Add("Board", position.Board);
            node.Elements.Add("Slot", position.Slot);
            node.Elements.Add("DSNumber", position.DSNumber);
            node.Elements.Add("ModuleType", position.ModuleType);
            node.Elements.Add("Channel", position.Channel);
        }

        /// <summary>
        /// The position a "Position" node holds; null for any other node.
        /// </summary>
        internal static ModulePosition ReadPosition(ICoreSerializeNode node)
        {
            if (node.Name != PositionNode)
            {
                return null;
            }
            IDictionary<string, object> e = GetElements(node);
            // Each cast unboxes exactly, so an element that reads back as a type other than uint
            // throws InvalidCastException, and an absent element throws KeyNotFoundException.
            return new ModulePosition((uint)e["System"], (uint)e["Rack"], (uint)e["Layer"], (uint)e["Board"],
                (uint)e["Slot"], (uint)e["DSNumber"], (string)e["ModuleType"], (uint)e["Channel"]);
        }
    }
}
