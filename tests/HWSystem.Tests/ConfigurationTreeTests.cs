/*
 * Tests how a HWSystemSpecification turns a topology into a tree of named items and configuration
 * blocks, and how changes to that tree are reported. It also covers configuration reads and writes
 * against the hardware, the ordering rules of ModulePositionCompare, and the name providers'
 * fallbacks. Most tests build on a Host. Bench builds a minimal topology by hand: one System
 * element and one board, never routed.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Configuration.NameProviders;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.Stubs;
using torneTec.HostCoreServer.SystemConfiguration;
using Xunit;

namespace HWSystem.Tests
{
    public class ConfigurationTreeTests
    {
        private static string[] Names(ITreeItem item)
        {
            return item.SubTreeItems.Cast<ITreeItem>().Select(i => i.Name).ToArray();
        }

        /// <summary>
        /// The first four coordinates are fixed at 1, so every position built here lies in the same
        /// unit as the host's boards. channel stays 0 for boards.
        /// </summary>
        private static ModulePosition Position(uint slot, uint ds, string type, uint channel = 0)
        {
            return new ModulePosition(1, 1, 1, 1, slot, ds, type, channel);
        }

        /// <summary>The specification of a topology of the System "Bench" and the given board.</summary>
        private static HWSystemSpecification Bench(HardwareObject board)
        {
            // The System element gives the tree root its name.
            // NameProvidersFallBackWhereTheirDataIsMissing expects that root to be called Bench.
            Topology topology = new Topology("SmartHil");
            topology.Add(new HardwareObject(new ModulePosition(1, 0, 0, 0, 0, 0, "System"), "Bench", new DataNode("Bench"), false));
            topology.Add(board);
            HWSystemSpecification spec = new HWSystemSpecification("BDH");
            spec.SetTopology(topology);
            return spec;
        }

        [Fact]
        public void SpecificationBuildsNamesAndSelectsTheTreeOfItsTopology()
        {
            Host host = new Host().WithBoards(2621);
            HWSystemSpecification spec = new HWSystemSpecification("BDH");
            int treesChanged = 0;
            spec.TreesChanged += (sender, e) => treesChanged++;

            spec.SetTopology(host.Topology);
            // Setting the topology counts as exactly one tree change.
            Assert.Equal(1, treesChanged);

            TopologyWrapper root = Assert.IsType<TopologyWrapper>(spec.TreeRoot);
            Assert.Same(host.Topology, root.HWTopology);
            Assert.Equal("SmartHil HIL-Stack", root.Name);
            // Single() requires exactly one item at each of the two levels between the root and
            // the unit.
            ITreeItem unit = (ITreeItem)((ITreeItem)root.SubTreeItems.Cast<object>().Single()).SubTreeItems.Cast<object>().Single();
            Assert.Equal(new[] { "Connector", "DS2510 Processor Board", "DS2621 Sensor Board (Slot: 12)",
                "DS2901 Battery Control Board (Slot: 16)" }, Names(unit));
            // Index 2 depends on the order asserted above and picks the DS2621 board.
            ITreeItem board = unit.SubTreeItems.Cast<ITreeItem>().ElementAt(2);
            Assert.Equal(new[] { "Channel 1", "Channel 2" }, Names(board));
            ChannelStructureItem channel = (ChannelStructureItem)board.SubTreeItems.Cast<ITreeItem>().First();
            Assert.Same(board, channel.Parent);
            Assert.Equal("Unit: 1, Slot: 12, Channel: 1", channel.Address);
            // Route numbers a board's signals across all its channels. Slot 12's first channel
            // holds signals 1 and 2, so its pins are X12.1 and X12.2; Channel 2 would get X12.3
            // and X12.4.
            Assert.Equal(new[] { "X12.1", "X12.2" }, channel.Pins.Select(p => p.ToString()));

            BlockWrapper block = spec.GetConfigElement(Position(12, 2621, "IONode"));
            Assert.Equal(2, spec.Count());
            Assert.Equal(2, block.SubBlocks.Count);
            // The two inner ports match the two signals behind X12.1 and X12.2.
            Assert.Equal(2, ((ModuleChannelWrapper)block.SubBlocks.Cast<object>().First()).InnerPorts.Count);

            channel.IsUsed = true;

            // The flag set on the tree item is read back through a fresh lookup by position. The
            // change raises TreesChanged a second time.
            Assert.True(((IChannel)spec.GetTreeItem(channel.ModulePosition)).IsUsed);
            Assert.Equal(2, treesChanged);
        }

        [Fact]
        public void ConfigurationTasksRunOnTheBlocksInsideAnUpdate()
        {
            Host host = new Host().WithBoards(2621);
            HardwareObject hardware = (HardwareObject)host.Topology.GetHWObject(Position(12, 2621, "IONode"));
            HardwareAccess access = (HardwareAccess)host.Topology.HardwareAccess;
            int busy = 0;
            // BeginUpdate raises HardwareBusy and EndUpdate lowers UpdateDepth. busy 1 with depth
            // 0 therefore means the write opened exactly one update and closed it again.
            access.HardwareBusy += (sender, e) => busy++;
            BlockWrapper block = host.Spec.GetConfigElement(hardware.ModulePosition);
            block.Block.ConfigData.AddValue("Configuration\\Settings\\Enabled", false);

            host.Spec.WriteConfiguration();

            Assert.Equal(1, busy);
            Assert.Equal(0, access.UpdateDepth);
            // Writing copies the block's configuration values into the hardware's Device node.
            Assert.Contains(new KeyValuePair<string, object>("Configuration\\Settings\\Enabled", false), hardware.Device);

            hardware.Device.AddValue("Configuration\\GlobalConfiguration\\Name", "Renamed");
            // Reading goes the other way: a value changed on the hardware appears in the block.
            host.Spec.ReadConfiguration();
            Assert.Contains(new KeyValuePair<string, object>("Configuration\\GlobalConfiguration\\Name", "Renamed"), block.Block.ConfigData);

            host.Spec.CreateDefaultConfiguration();
            BlockWrapper fresh = host.Spec.GetConfigElement(hardware.ModulePosition);
            // A default configuration replaces the block wrappers instead of updating them. The
            // new block takes the device's values in the same order.
            Assert.NotSame(block, fresh);
            Assert.Equal(hardware.Device.ToList(), fresh.Block.ConfigData.ToList());
        }

        [Fact]
        public void PositionsFindTheirNearestAncestorAndOrderedChildren()
        {
            ModulePosition system = new ModulePosition(1, 0, 0, 0, 0, 0, "System");
            ModulePosition rack = new ModulePosition(1, 1, 0, 0, 0, 0, "Rack");
            ModulePosition unit = new ModulePosition(1, 1, 1, 0, 0, 0, "Unit");
            ModulePosition cn = Position(1, 2510, "CN");
            ModulePosition connector = Position(1, 0, "CON");
            ModulePosition actuator = Position(1, 2601, "IONode");
            ModulePosition sensor = Position(12, 2621, "IONode");
            ModulePosition actuatorChannel2 = Position(1, 2601, "IOChannel", 2);
            ModulePosition actuatorChannel1 = Position(1, 2601, "IOChannel", 1);
            ModulePosition otherUnitBoard = new ModulePosition(1, 1, 2, 1, 3, 2621, "IONode");
            List<ModulePosition> positions = new List<ModulePosition>
            {
                sensor, actuatorChannel2, system, cn, actuator, rack, actuatorChannel1, unit, connector, otherUnitBoard
            };
            ModulePositionCompare compare = new ModulePositionCompare();

            Assert.Null(compare.GetParent(positions, system));
            Assert.Equal(actuator, compare.GetParent(positions, actuatorChannel1));
            // No unit 1.1.2 is in the list, so the nearest ancestor of the board at unit 2 is the
            // rack.
            Assert.Equal(rack, compare.GetParent(positions, otherUnitBoard));
            // Only boards of unit 1.1.1 count, not their channels or the other unit's board. The
            // expected order matches sorting by slot, then by DS number: 0, 2510 and 2601 in slot
            // 1, then slot 12.
            Assert.Equal(new[] { connector, cn, actuator, sensor }, compare.GetDirectSubelements(positions, unit));
            // The channels come back as 1, 2, although the list holds channel 2 first.
            Assert.Equal(new[] { actuatorChannel1, actuatorChannel2 }, compare.GetDirectSubelements(positions, actuator));
            Assert.Empty(compare.GetDirectSubelements(positions, cn));
            // Unlike the direct subelements, every descendant is returned in the list's own order,
            // and the unit itself is left out.
            Assert.Equal(new[] { sensor, actuatorChannel2, cn, actuator, actuatorChannel1, connector },
                compare.GetCompleteTreePart(positions, unit));
        }

        [Fact]
        public void NameProvidersFallBackWhereTheirDataIsMissing()
        {
            HardwareObject board = new HardwareObject(Position(5, 2621, "IONode"), "DS2621", new DataNode("DS2621"), false);
            board.AddChannel("Channel 1", "IN");

            HWSystemSpecification spec = Bench(board);

            Assert.Equal("Bench", spec.TreeRoot.Name);
            // The host's DS2621 is named "DS2621 Sensor Board (Slot: 12)". This bare board gets
            // only its element name and its slot.
            Assert.Equal("DS2621 (Slot: 5)", spec.GetTreeItem(board.ModulePosition).Name);
            IOChannelNameProvider channel = new IOChannelNameProvider(spec.GetTreeItem(Position(5, 2621, "IOChannel", 1)));
            Assert.Equal("Channel 1", channel.GetName("Name"));
            // An id that is not there gives an empty string, not null.
            Assert.Equal("", channel.GetName("Id"));
        }

        [Fact]
        public void ChannelPortsKnowTheirSideAndTheBlocksTheyBelongTo()
        {
            HardwareObject board = new HardwareObject(Position(5, 2621, "IONode"), "DS2621", new DataNode("DS2621"), true);
            // AddSignal returns the channel, so the two signals go to the same channel.
            board.AddChannel("Channel 1", "IN").AddSignal("Sig", "Analog").AddSignal("Pin", "Connector");
            HWSystemSpecification spec = Bench(board);

            BlockWrapper block = spec.GetConfigElement(board.ModulePosition);
            ModuleChannelWrapper channel = block.SubBlocks.Cast<ModuleChannelWrapper>().Single();
            ModulePortWrapper inner = channel.InnerPorts.Cast<ModulePortWrapper>().Single();
            // Of the two signals, one must become the only inner port and the other the only outer
            // port; Single() fails on any other split.
            ModulePortWrapper outer = channel.OuterPorts.Cast<ModulePortWrapper>().Single();

            Assert.True(inner.IsInnerPort);
            Assert.False(outer.IsInnerPort);
            Assert.Same(channel, outer.Parent);
            Assert.Same(block, outer.MainBlock);
            // Bench adds no connector and never routes, so the port has no links.
            Assert.Empty(new BasePort(outer.Properties).Links);
        }

        [Fact]
        public void ChannelSelectionFollowsTheChannelsInUse()
        {
            Host host = new Host().WithBoards(2621);
            IChannel channel = host.Channel(12, 2621, 1);
            int treesChanged = 0;
            host.Spec.TreesChanged += (sender, e) => treesChanged++;

            channel.IsUsed = true;
            // Setting the same value again raises no second tree change.
            channel.IsUsed = true;
            Assert.Equal(1, treesChanged);
            channel.IsUsed = false;
            // A fresh lookup shows the reset persisted.
            Assert.False(host.Channel(12, 2621, 1).IsUsed);

            HWConfigCollection configuration = ((ConfigurationItemCreator)host.Spec.GetCreator()).HWconfig;
            BlockWrapper block = host.Spec.GetConfigElement(Position(12, 2621, "IONode"));
            ModuleChannelWrapper[] blockChannels = block.SubBlocks.Cast<ModuleChannelWrapper>().ToArray();
            blockChannels[0].IsUsed = true;
            blockChannels[1].IsUsed = true;
            blockChannels[0].IsUsed = false;
            // A block stays selected while any of its channels is in use. Only after channel 2 is
            // also released does the selection drop.
            Assert.True(configuration.IsSelected(block.ModulePosition));
            blockChannels[1].IsUsed = false;
            Assert.False(configuration.IsSelected(block.ModulePosition));
        }
    }
}
