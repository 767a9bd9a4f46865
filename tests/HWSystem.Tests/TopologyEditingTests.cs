/*
 * Tests the SmartHil topology builder through Host: the single creatable system class, the board
 * classes offered per slot, position rules and constraints, deletion, and the cloning of an online
 * topology. Offer lists the sorted names of the classes offered under the system, and most tests
 * compare that list against expected slots. One test enables a trace switch that skips the
 * position rules but keeps the constraints. Another applies the sensor and actor position rules
 * directly to lists of positions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Builder.Rules;
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.Stubs;
using torneTec.HostCoreServer.SystemConfiguration;
using Xunit;

namespace HWSystem.Tests
{
    public class TopologyEditingTests
    {
        /// <summary>
        /// Names are sorted so the comparisons do not depend on the builder's order.
        /// </summary>
        private static string[] Offer(Host host)
        {
            return host.Builder.GetCreatableElementClasses(host.System, null).Select(c => c.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void HostBuildsASmartHilSystemAndAddsABoard()
        {
            Host host = new Host();
            Assert.Equal(new[] { "SMART-HIL System" }, host.Builder.GetCreatableElementClasses(null, null).Select(c => c.Name));

            // Creating the system alone already adds a rack, a unit, a CN, one IONode and a CON,
            // and the system element becomes the tree root.
            host.WithBoards();
            Assert.Same(host.Spec.TreeRoot, host.System);
            Assert.Equal(new[] { "System", "Rack", "Unit", "CN", "IONode", "CON" },
                host.Topology.GetElements().Select(e => e.ModulePosition.ModuleType));

            // The builder offers slot 12 for the DS2621, and the board gets two subtree items.
            ITreeItem board = host.Add(2621);
            Assert.Equal("DS2621 Sensor Board (Slot: 12)", board.Name);
            Assert.Equal(2, board.SubTreeItems.Count);
            Assert.NotNull(host.Topology.GetHWObject(new ModulePosition(1, 1, 1, 1, 12, 2621, "IONode")));
        }

        [Fact]
        public void OfferKeepsSpecialBoardsInTheirSlotsAndAppliesThePositionRules()
        {
            Host host = new Host().WithBoards();

            // DS2642 only in slot 14, DS2901 not while slot 16 holds one, DS2601 not in slot 13
            // where its second slot would leave the stack.
            Assert.Equal(new[] { "DS2601 actuator board. Slot: 1", "DS2621 sensor board. Slot: 12", "DS2642. Slot: 14",
                "DS2671 BUS board. Slot: 13" }, Offer(host));
        }

        [Fact]
        public void AddedBoardsOccupyTheirSlotsAndTheTwoSlotBoardItsNeighbour()
        {
            // The DS2601 in slot 1 also occupies slot 2, so it is next offered in slot 3; with
            // slots 12 and 13 taken, both the DS2621 and the DS2671 move to slot 11.
            Host host = new Host().WithBoards(2601, 2621, 2671);

            Assert.Equal(new[] { "DS2601 actuator board. Slot: 3", "DS2621 sensor board. Slot: 11", "DS2642. Slot: 14",
                "DS2671 BUS board. Slot: 11" }, Offer(host));
        }

        [Fact]
        public void BatteryControlBoardIsOfferedAgainOnceSlot16IsFree()
        {
            Host host = new Host().WithBoards();

            // Once the DS2901 in slot 16 is deleted, it is offered there again.
            host.Builder.DeleteElement(host.Item(16, 2901));

            Assert.Contains("DS2901. Slot: 16", Offer(host));
            Assert.Null(host.Item(16, 2901));
        }

        [Fact]
        public void SwitchSkipsThePositionRulesButNotTheConstraints()
        {
            // Trace.Refresh re-creates the switches and raises Initializing, so this handler turns
            // on the skip switch; the finally block unsubscribes and refreshes again so later
            // tests see the rules.
            EventHandler<InitializingSwitchEventArgs> enable = (sender, e) =>
            {
                if (e.Switch.DisplayName == "HWSystem_SystemBuilder_Rules_Skip")
                {
                    e.Switch.Value = "true";
                }
            };
            Switch.Initializing += enable;
            try
            {
                Trace.Refresh();
                Host host = new Host().WithBoards();
                string[] offer = Offer(host);

                // Without the position rules, the DS2601 is offered in 12 slots and the DS2621 in
                // 13, while the DS2642 stays limited to slot 14 and the DS2901 is still not
                // offered.
                Assert.Equal(12, offer.Count(n => n.StartsWith("DS2601")));
                Assert.Equal(13, offer.Count(n => n.StartsWith("DS2621")));
                Assert.Equal(new[] { "DS2642. Slot: 14" }, offer.Where(n => n.StartsWith("DS2642")));
                Assert.DoesNotContain(offer, n => n.StartsWith("DS2901"));
            }
            finally
            {
                Switch.Initializing -= enable;
                Trace.Refresh();
            }
        }

        [Fact]
        public void SensorRuleKeepsSlot13OnlyWhenNoOtherIsOfferedAndTiesKeepTheEarlier()
        {
            // Builds DS2621 positions from the given slots and returns the slots that
            // SensorBoardPositionRule keeps.
            Func<uint[], uint[]> sensorSlots = slots => new SensorBoardPositionRule()
                .Filter(slots.Select(s => new ModulePosition(1, 1, 1, 1, s, 2621, "IONode"))).Select(p => p.Slot).ToArray();
            ModulePosition first = new ModulePosition(1, 1, 1, 1, 5, 2601, "IONode");
            ModulePosition second = new ModulePosition(1, 1, 1, 1, 5, 2601, "IONode");

            // Slot 13 is dropped whenever another slot is offered, e.g. { 4, 13, 9 } and { 13, 4,
            // 9 } both yield 9; given alone, { 13 } is kept.
            Assert.Equal(new uint[] { 9 }, sensorSlots(new uint[] { 4, 13, 9 }));
            Assert.Equal(new uint[] { 9 }, sensorSlots(new uint[] { 13, 4, 9 }));
            Assert.Equal(new uint[] { 13 }, sensorSlots(new uint[] { 13 }));
            // The two positions are equal but are separate objects, and the rule keeps the first
            // instance.
            Assert.Same(first, new ActorBoardPositionRule().Filter(new[] { first, second }).Single());
        }

        [Fact]
        public void SystemChannelsAndProcessorBoardCannotBeDeleted()
        {
            Host host = new Host().WithBoards(2621);

            // The system, the processor board's CN in slot 1, a channel and null cannot be
            // deleted; only the board itself can be.
            Assert.False(host.Builder.IsDeletable(host.System));
            Assert.False(host.Builder.IsDeletable(host.Item(1, 2510, "CN")));
            Assert.False(host.Builder.IsDeletable(host.Item(12, 2621, "IOChannel", 1)));
            Assert.False(host.Builder.IsDeletable(null));
            Assert.True(host.Builder.IsDeletable(host.Item(12, 2621)));

            host.Builder.DeleteElement(host.Item(12, 2621));
            Assert.Null(host.Topology.GetHWObject(new ModulePosition(1, 1, 1, 1, 12, 2621, "IONode")));
            Assert.Null(host.Item(12, 2621));
        }

        [Fact]
        public void OnlineTopologyIsClonedBeforeItIsChanged()
        {
            Host host = new Host().WithBoards();
            Topology online = host.Topology;
            // When the topology is marked online, adding a board leaves it unchanged and swaps in
            // a clone that has one more element.
            online.Online = true;

            host.Add(2671);

            Assert.NotSame(online, host.Topology);
            Assert.Null(online.GetHWObject(new ModulePosition(1, 1, 1, 1, 13, 2671, "IONode")));
            Assert.NotNull(host.Topology.GetHWObject(new ModulePosition(1, 1, 1, 1, 13, 2671, "IONode")));
            Assert.Equal(online.GetElements().Count + 1, host.Topology.GetElements().Count);
        }
    }
}
