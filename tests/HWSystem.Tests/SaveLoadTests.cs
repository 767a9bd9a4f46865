/*
 * Tests that a hardware-system configuration and its topology are written and read back unchanged.
 * ConfiguredHost builds a BDH host with a DS2601 and a DS2621 board, marks channels used and
 * renames the sensor block. AssertReadBack then reads a saved node into a new specification over
 * the same topology. It compares the used channels, the block name, the sub-block usage and the
 * port listing built by the Ports helpers. Other tests save the topology to a StoragePart or a
 * file, load it and compare module positions and the Wiring listing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.Stubs;
using torneTec.HostCoreServer.SystemConfiguration;
using Xunit;

namespace HWSystem.Tests
{
    public class SaveLoadTests
    {
        private const string NamePath = "Configuration\\GlobalConfiguration\\Name";

        /// <summary>
        /// Slot 12 is where the builder places a DS2621, so this is the sensor board's IONode.
        /// </summary>
        private static readonly ModulePosition sensor = new ModulePosition(1, 1, 1, 1, 12, 2621, "IONode");

        private static Host ConfiguredHost()
        {
            Host host = new Host().WithBoards(2601, 2621);
            // Exactly these two channels are marked used, and AssertReadBack expects only these
            // two back, sorted by board and channel name.
            host.Channel(1, 2601, 1).IsUsed = true;
            host.Channel(12, 2621, 2).IsUsed = true;
            BlockWrapper block = host.Spec.GetConfigElement(sensor);
            // Only the sensor block's last channel sub-block is marked used, giving the expected {
            // false, true }.
            block.SubBlocks.Cast<ModuleChannelWrapper>().Last().IsUsed = true;
            IConsistentValue name;
            // The name is set and committed before anything is written, and the read-back expects
            // "Sensors".
            block.ConfigData.TryGetValue(NamePath, out name);
            ((DataValue)name).Value = "Sensors";
            ((DataValue)name).Commit();
            return host;
        }

        private static void AssertReadBack(Host host, ICoreSerializeNode saved)
        {
            // The new specification gets the host's topology first, then reads the saved node on
            // top of it.
            HWSystemSpecification reread = new HWSystemSpecification("BDH");
            reread.SetTopology(host.Topology);
            reread.Read(saved);

            Assert.Equal(new[] { "DS2601 Actuator Board (Slot: 1) Channel 1", "DS2621 Sensor Board (Slot: 12) Channel 2" },
                reread.AllChannels.Cast<ITreeItem>().Where(c => ((IChannel)c).IsUsed).Select(c => c.Parent.Name + " " + c.Name).OrderBy(n => n));
            BlockWrapper block = reread.GetConfigElement(sensor);
            IConsistentValue name;
            Assert.True(block.ConfigData.TryGetValue(NamePath, out name));
            Assert.Equal("Sensors", name.Value);
            Assert.Equal(new[] { false, true }, block.SubBlocks.Cast<ModuleChannelWrapper>().Select(c => c.IsUsed));
            // Ten ports are expected in all; comparing the whole arrays also checks their order,
            // types, names and directions after reading.
            Assert.Equal(10, Ports(host.Spec).Length);
            Assert.Equal(Ports(host.Spec), Ports(reread));
        }

        /// <summary>Each port of the blocks and their channels: owner, type, name and direction.</summary>
        private static string[] Ports(HWSystemSpecification spec)
        {
            // For each block, its own inner and then outer ports come first, followed by each
            // channel sub-block's ports, owned by "block name channel name"; the order follows the
            // specification's enumeration.
            return spec.SelectMany(b => Ports(b.Name, b.InnerPorts, b.OuterPorts).Concat(b.SubBlocks.Cast<ModuleChannelWrapper>()
                .SelectMany(c => Ports(b.Name + " " + c.Name, c.InnerPorts, c.OuterPorts)))).ToArray();
        }

        private static IEnumerable<string> Ports(string owner, ICollection inner, ICollection outer)
        {
            return inner.Cast<ModulePortWrapper>().Concat(outer.Cast<ModulePortWrapper>())
                .Select(p => owner + " " + p.Position.PortType + " " + p.Name + " " + p.Direction);
        }

        [Fact]
        public void WrittenConfigurationIsReadBackFromItsFile()
        {
            Host host = ConfiguredHost();
            SerializeNode node = new SerializeNode("HWSystemConfiguration");
            string file = Path.GetTempFileName();
            try
            {
                host.Spec.Write(node);
                node.Save(file);

                AssertReadBack(host, SerializeNode.Load(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OlderFormatIsMigratedBeforeItIsRead()
        {
            Host host = ConfiguredHost();
            SerializeNode node = new SerializeNode("HWSystemConfiguration");
            // The configuration is written into a child node named "HWSystem", the layout the test
            // treats as the older format; AssertReadBack expects the same results from it as from
            // the current layout.
            host.Spec.Write(node.Nodes.Create("HWSystem"));

            AssertReadBack(host, node);
        }

        [Fact]
        public void TopologyIsSavedToTheStoragePartAndLoadedBack()
        {
            Host host = new Host().WithBoards(2621);
            StoragePart part = new StoragePart();
            // SaveTopology writes through a transaction token into the part under
            // "HardwareTopology.htf", which a fresh specification then loads.
            host.Spec.SaveTopology(new TransactionToken(part));

            HWSystemSpecification loaded = new HWSystemSpecification("BDH");
            loaded.LoadTopology(part);

            Assert.True(part.Contains("HardwareTopology.htf"));
            Assert.Equal(host.Topology.GetElements().Select(e => e.ModulePosition), loaded.Topology.GetElements().Select(e => e.ModulePosition));
            Assert.Equal("DS2621 Sensor Board (Slot: 12)", loaded.GetTreeItem(sensor).Name);
            // A sample entry: signal X12.1 on pin CON.12.1 of type Connector, wired to Sig on pin
            // IO12.1.1.
            Assert.Contains("X12.1 CON.12.1 Connector: Sig IO12.1.1", Wiring(host.Topology));
            Assert.Equal(Wiring(host.Topology), Wiring(loaded.Topology));
        }

        /// <summary>Each signal and connector pin with its pin and the signals wired to it.</summary>
        private static string[] Wiring(ITopology topology)
        {
            // Every topology element is cast to IIONode; each signal is listed with its pin id and
            // pin type, followed by the names and pins of the signals connected to it.
            return topology.GetElements().Cast<IIONode>().SelectMany(e => e.Signals)
                .Select(s => s.Name + " " + s.Pin.Id + " " + s.Pin.Type + ": " + string.Join(", ", s.Connected.Select(c => c.Name + " " + c.Pin.Id))).ToArray();
        }

        [Fact]
        public void TopologyFileIsReadAndWiredOrRefusedWhenNotGiven()
        {
            Host host = new Host().WithBoards(2621);
            string file = Path.GetTempFileName();
            try
            {
                using (Stream stream = File.Create(file))
                {
                    host.Topology.Save(stream);
                }

                // The topology is loaded from the saved file and must have the same number of
                // elements and the wiring of the sensor's first signal.
                Topology read = (Topology)host.Spec.LoadTopology(file);

                Assert.Equal(host.Topology.GetElements().Count, read.GetElements().Count);
                Assert.Equal(new[] { "X12.1" }, ((HardwareObject)read.GetHWObject(sensor)).Channels[0].Signals[0].Connected.Select(s => s.Name));
            }
            finally
            {
                File.Delete(file);
            }
            // The file has been deleted at this point, so a null path throws ArgumentNullException
            // for "filename" and the missing file throws FileNotFoundException.
            Assert.Equal("filename", Assert.Throws<ArgumentNullException>(() => host.Spec.LoadTopology((string)null)).ParamName);
            Assert.Throws<FileNotFoundException>(() => host.Spec.LoadTopology(file));
        }
    }
}
