/*
 * Tests how tree items and configuration blocks of a hardware system are displayed: which layouts,
 * contexts, names and display contexts they get, and which monitoring tasks and data reach a
 * hardware object when a property is shown or hidden. The PSSC tests build a small topology by
 * hand through Element and Pssc, then look items up by slot and module type with Item. The
 * SmartHil test builds its system through Host and the module's builder instead. Further tests
 * check that status changes, custom actions and channel-name edits reach the hardware object or
 * the BlockChanged event, and that an unknown application gets empty results.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.DataModelActions;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.Stubs;
using torneTec.HostCoreServer.SystemConfiguration;
using Xunit;

namespace HWSystem.Tests
{
    public class DisplayTests
    {
        /// <summary>
        /// Path of the name value inside a channel sub-block's configuration data, read here from
        /// the PS block's single channel.
        /// </summary>
        private const string NamePath = "Configuration\\GlobalConfiguration\\Name";

        /// <summary>
        /// Slot 4, module type "PS": Pssc creates PS1 here, and tests fetch its block with
        /// GetConfigElement(psPosition).
        /// </summary>
        private static readonly ModulePosition psPosition = new ModulePosition(1, 1, 1, 1, 4, 0, "PS");

        /// <summary>
        /// The property node is named after the element; with a null path it stays empty, so the
        /// item's name is shown bare ("SC1") instead of with a value in parentheses ("PS1 (Slot:
        /// 4)").
        /// </summary>
        private static HardwareObject Element(Topology topology, ModulePosition position, string name, string path, object value)
        {
            DataNode properties = new DataNode(name);
            if (path != null)
            {
                properties.AddValue(path, value);
            }
            // The fourth constructor argument is true only for elements of module type "PS".
            HardwareObject element = new HardwareObject(position, name, properties, position.ModuleType == "PS");
            topology.Add(element);
            return element;
        }

        /// <summary>A PSSC system: a board with a power supply (PS) that has one channel, a signal conditioning (SC) and a transceiver (TRX).</summary>
        private static HWSystemSpecification Pssc(string application, out HardwareObject ps)
        {
            // Elements are added system first; the board sits in slot 0 with Layer 0, PS1 in slot
            // 4, SC1 in slot 5 without properties and TRX1 in slot 2, so each slot and type pair
            // is distinct for Item.
            Topology topology = new Topology("PSSC");
            Element(topology, new ModulePosition(1, 0, 0, 0, 0, 0, "System"), "Bench", null, null);
            Element(topology, new ModulePosition(1, 1, 1, 1, 0, 0, "Board"), "B1", "General\\Layer", 0);
            ps = Element(topology, psPosition, "PS1", "Info\\Slot", 4);
            // This one channel becomes the PS block's only sub-block, which
            // StatusActionsAndSubBlockRenamesReachTheirTargets reads with Single().
            ps.AddChannel("Channel 1", "OUT").AddSignal("V", "Analog");
            Element(topology, new ModulePosition(1, 1, 1, 1, 5, 0, "SC"), "SC1", null, null);
            Element(topology, new ModulePosition(1, 1, 1, 1, 2, 0, "TRX"), "TRX1", "Info\\Slot", 2);
            // The specification sees the elements only after SetTopology is called with the
            // finished topology.
            HWSystemSpecification spec = new HWSystemSpecification(application);
            spec.SetTopology(topology);
            return spec;
        }

        /// <summary>
        /// Single throws when no key or more than one key matches, so the pair must be unique; for
        /// example slot 4 with "PS" yields PS1's item and slot 0 with "Board" yields B1's.
        /// </summary>
        private static StructureItem Item(HWSystemSpecification spec, uint slot, string type)
        {
            return (StructureItem)spec.AllTreeItemsKeys.Where(p => p.Slot == slot && p.ModuleType == type).Select(spec.GetTreeItem).Single();
        }

        [Fact]
        public void SmartHilItemsAndBlocksGetTheirLayoutsContextsAndIds()
        {
            // Host uses the application "BDH" by default; the builder places the DS2621 in slot
            // 12, which Item(12, 2621) relies on.
            Host host = new Host().WithBoards(2621);
            StructureItem system = (StructureItem)host.System;
            StructureItem board = host.Item(12, 2621);
            BlockWrapper block = host.Spec.GetConfigElement(board.ModulePosition);

            Assert.Equal(new[] { "SmartHilSystem.layout" }, system.Layouts.Select(l => l.Layout));
            Assert.Equal(new[] { "DS2621", "SmartHil_IOBoard", "UnknownModule" }, board.Layouts.Select(l => l.Layout));
            Assert.Equal(new[] { "Topology", "BatteryControl", "CN" }, system.Contexts.Keys);
            Assert.Equal(new[] { "Topology", "Configuration" }, board.Contexts.Keys);
            // The first channel sub-block's PreSelectionId is expected to equal its channel name.
            Assert.Equal("Channel 1", block.SubBlocks.Cast<ModuleChannelWrapper>().First().PreSelectionId);
            // Configuring is allowed with no parent context, but not when the system item is
            // passed.
            Assert.True(board.CanConfigure(null));
            Assert.False(board.CanConfigure(system));
        }

        [Fact]
        public void PsscItemsAreNamedAndMonitoredWhenTheirPluginIsInstalled()
        {
            HardwareObject ps;
            HWSystemSpecification spec = Pssc("PSSC", out ps);
            StructureItem psItem = Item(spec, 4, "PS");
            ((DataNode)ps.Properties).AddValue("Channel 3\\Limit", 5);
            IConsistentValue limit;
            psItem.Properties.TryGetValue("Channel 3\\Limit", out limit);
            // The parent node is expected back unchanged, as the same object, in
            // LastData["Monitoring"].
            WorkingValue shown = new WorkingValue("Limit", new WorkingNode("System Monitoring", null), limit);

            // Each name carries its first property value in parentheses, e.g. Info\Slot = 4 gives
            // "PS1 (Slot: 4)"; the system element is left out and the names are sorted.
            Assert.Equal(new[] { "B1 (Layer: 0)", "PS1 (Slot: 4)", "SC1", "TRX1 (Slot: 2)" },
                spec.AllTreeItemsKeys.Where(p => p.ModuleType != "System").Select(p => spec.GetTreeItem(p).Name).OrderBy(n => n));
            Assert.False(((StructureItem)spec.TreeRoot).CanConfigure(null));
            Assert.True(psItem.CanConfigure(null));
            // The PS item gets the "Application" context while the board, found in slot 0, gets
            // "ReadOnly".
            Assert.Equal("Application", psItem.DisplayContext);
            Assert.Equal("ReadOnly", Item(spec, 0, "Board").DisplayContext);

            psItem.OnPropertyShow(shown);
            // Showing the property queues five tasks: an activation for the signal type of the
            // channel, then the execution tasks.
            Assert.Equal(new[] { "Monitoring.Activation.Analog", "Monitoring.Execution.Signal Monitoring", "Monitoring.Execution.System Monitoring",
                "Monitioring.Execution.Analog", "Monitioring.Execution.Digital" }, ps.Tasks);
            Assert.Equal(3u, ps.LastData["Channel"]);
            Assert.Same(shown.Parent, ps.LastData["Monitoring"]);

            psItem.OnPropertyHide(shown);
            // Hiding appends five more tasks after the first five, hence Skip(5): a stop task for
            // each execution in the same order, then the deactivation last.
            Assert.Equal(new[] { "Stop Monitoring.Execution.Signal Monitoring", "Stop Monitoring.Execution.System Monitoring",
                "Stop Monitioring.Execution.Analog", "Stop Monitioring.Execution.Digital", "Monitoring.Deactivation.Analog" }, ps.Tasks.Skip(5));
        }

        [Fact]
        public void StatusActionsAndSubBlockRenamesReachTheirTargets()
        {
            HardwareObject ps;
            HWSystemSpecification spec = Pssc("PSSC", out ps);
            StructureItem psItem = Item(spec, 4, "PS");
            BlockWrapper block = spec.GetConfigElement(psPosition);
            List<ISubBlock> changedBlocks = new List<ISubBlock>();
            // Every BlockChanged event records its block, so the asserts below count and compare
            // the raised events.
            spec.BlockChanged += (sender, e) => changedBlocks.Add(e.Block);
            IConsistentValue slot;
            psItem.Properties.TryGetValue("Info\\Slot", out slot);
            IConsistentValue channelName;
            block.SubBlocks.Cast<ISubBlock>().Single().ConfigData.TryGetValue(NamePath, out channelName);
            DataValue name = (DataValue)channelName;

            ((DataValue)slot).Value = 7;
            psItem.OnConfigurationStatusChanged(ConfigurationStatus.Changed);
            Assert.Equal("PS1 (Slot: 4)", psItem.Name);

            // A custom action fired on the block's configuration data reaches the PS hardware
            // object as an activation and an execution task named after the action.
            block.ConfigData.FireCustomAction(new EnableActionEventArgs("SelfTest"));
            Assert.Equal(new[] { "Monitoring.Activation.SelfTest", "Monitoring.Execution.SelfTest" }, ps.Tasks);
            Assert.Equal("SelfTest", ps.LastData["MonitoringType"]);

            // Setting null and then "Output" before one Commit raises a single BlockChanged, and
            // it carries the PS block rather than the channel sub-block.
            name.Value = null;
            name.Value = "Output";
            name.Commit();
            Assert.Equal(new ISubBlock[] { block }, changedBlocks);

            // After the block receives a Changed status, neither the Commit nor a Set with the
            // unchanged value "Discarded" raises an event; only Set with the new value "Silent"
            // raises the second one.
            name.Value = "Discarded";
            block.OnConfigurationStatusChanged(ConfigurationStatus.Changed);
            name.Commit();
            name.Set("Discarded");
            Assert.Single(changedBlocks);
            name.Set("Silent");
            Assert.Equal(2, changedBlocks.Count);

            // A topology with only a system element and null properties; the test passes if a
            // Changed status on its tree root does not throw.
            Topology bare = new Topology("PSSC");
            bare.Add(new HardwareObject(new ModulePosition(1, 0, 0, 0, 0, 0, "System"), "Bench", null, false));
            HWSystemSpecification bareSpec = new HWSystemSpecification("PSSC");
            bareSpec.SetTopology(bare);
            ((StructureItem)bareSpec.TreeRoot).OnConfigurationStatusChanged(ConfigurationStatus.Changed);
        }

        [Fact]
        public void OtherApplicationsOldFirmwareAndBlocksWithoutModuleGetTheDefaults()
        {
            HardwareObject ps;
            HWSystemSpecification pssc = Pssc("PSSC", out ps);
            StructureItem psItem = Item(pssc, 4, "PS");
            // A visitor for an application with no display support; it gives no layouts, no
            // contexts and no permission to configure.
            IDataDisplayVisitor other = DisplayVisitorFactory.Get("Other");
            WorkingValue shown = new WorkingValue("Limit", null, null);

            Assert.Empty(other.GetLayouts(psItem));
            Assert.Empty(other.GetContexts(psItem));
            Assert.False(other.CanConfigure(psItem));
            // With the second argument true, the PSSC visitor offers only "UnknownModule" for the
            // PS position.
            Assert.Equal(new[] { "UnknownModule" }, new OldFirmwareVisitor().Layouts(psPosition).Select(l => l.Layout));

            // Shown on the block rather than the tree item, with a value that has neither parent
            // nor value, nothing is queued on the PS object.
            pssc.GetConfigElement(psPosition).OnPropertyShow(shown);
            Assert.Empty(ps.Tasks);
        }

        /// <summary>
        /// Exposes the protected DoGetLayouts so the test can call it with its second argument set
        /// to true.
        /// </summary>
        private class OldFirmwareVisitor : PsscDisplayVisitor
        {
            internal LayoutStruct[] Layouts(ModulePosition position)
            {
                return DoGetLayouts(position, true);
            }
        }
    }
}
