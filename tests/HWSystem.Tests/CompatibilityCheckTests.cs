/*
 * Tests the compatibility check against a host with two boards, each with one channel in use. Each
 * test clones the host's topology, changes the copy (removing a board, editing properties or
 * rewiring a signal) and then compares what the recording ComparisonManager collected with the
 * expected code-and-parameter lines. Both overloads are exercised: one takes the other topology,
 * the other takes another specification's tree root.
 */
using System;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.Stubs;
using Xunit;
using Check = torneTec.HostCoreServer.HWSystem.CompatibilityCheck.SystemConfiguration.CompatibilityCheck;

namespace HWSystem.Tests
{
    public class CompatibilityCheckTests
    {
        private static readonly ModulePosition actuator = new ModulePosition(1, 1, 1, 1, 1, 2601, "IONode");
        private static readonly ModulePosition sensor = new ModulePosition(1, 1, 1, 1, 12, 2621, "IONode");

        private static Host UsedHost()
        {
            Host host = new Host().WithBoards(2601, 2621);
            host.Channel(1, 2601, 1).IsUsed = true;
            host.Channel(12, 2621, 1).IsUsed = true;
            return host;
        }

        private static Topology Copy(Host host)
        {
            return (Topology)((ICloneable)host.Topology).Clone();
        }

        /// <summary>
        /// channel is a zero-based index into Channels, so 0 is Channel 1. Only the first signal is
        /// rewired. It loses its routed pin and gets a new pin with id CON.&lt;pin&gt; that no
        /// connector holds: for example, X12.1 is replaced by X12.9.
        /// </summary>
        private static void Rewire(Topology topology, ModulePosition board, int channel, string pin)
        {
            Signal signal = ((HardwareObject)topology.GetHWObject(board)).Channels[channel].Signals[0];
            signal.Connected.Clear();
            signal.Connected.Add(new Signal(pin, new PinPosition("CON." + pin, 9, "Connector")));
        }

        private static string[] Report(ComparisonManager manager)
        {
            return manager.Messages.Select(m => m.Code + ": " + string.Join(", ", m.Parameters)).ToArray();
        }

        [Fact]
        public void CheckReportsAMissingBoardAChangedParameterAndAMovedPin()
        {
            Host host = UsedHost();
            Topology other = Copy(host);
            other.Remove(actuator);
            ((DataNode)other.GetHWObject(sensor).GetMemento().Properties).AddValue("Info\\Firmware", "2.0");
            Rewire(other, sensor, 0, "X12.9");
            ComparisonManager manager = new ComparisonManager();

            Assert.True(new Check().CheckCompatibility(host.Spec, manager, other));

            // With the actuator gone from the copy, no X1.n lines appear. The sensor's rewired
            // first signal gives one line for the lost X12.1 and one for X12.9. Its second signal
            // is still on X12.2 and gets the same line as in an unchanged topology. The firmware
            // line lists the host's value before the copy's.
            Assert.Equal(new[] { "1: DS2601, 1", "2: 1.1.1", "4: Info\\Firmware, 1.0, 2.0", "8: Sig, X12.1", "7: Sig, X12.9", "9: X12.2" },
                Report(manager));
            Assert.All(manager.Messages, m => Assert.Same(host.Spec, m.Component));
            Assert.Equal(manager.Messages[0].Depth, manager.Messages[1].Depth);
            Assert.True(manager.Messages[3].Depth > manager.Messages[2].Depth);
            // These hold only if the check closes every context it opened and then closes the
            // component.
            Assert.Equal(0, manager.OpenContexts);
            Assert.Null(manager.Component);
        }

        [Fact]
        public void IdenticalTopologiesReportOnlyIdenticalConnections()
        {
            Host host = UsedHost();
            HWSystemSpecification other = new HWSystemSpecification("BDH");
            other.SetTopology(Copy(host));
            ComparisonManager manager = new ComparisonManager();

            Assert.True(new Check().CheckCompatibility(host.Spec, other.TreeRoot, manager));

            Assert.Equal(new[] { "9: X1.1", "9: X1.2", "9: X12.1", "9: X12.2" }, Report(manager));
        }

        [Fact]
        public void WithoutTopologyNothingIsChecked()
        {
            Host host = UsedHost();
            ComparisonManager manager = new ComparisonManager();

            // A missing topology on either side makes the check return false without adding any
            // message.
            Assert.False(new Check().CheckCompatibility(new HWSystemSpecification("BDH"), manager, host.Topology));
            Assert.False(new Check().CheckCompatibility(host.Spec, new HWSystemSpecification("BDH").TreeRoot, manager));
            Assert.Empty(manager.Messages);
        }

        [Fact]
        public void ParametersAddedAndMissingAreReportedAndUnusedChannelsSkipped()
        {
            Host host = UsedHost();
            Topology other = Copy(host);
            ((DataNode)host.Topology.GetHWObject(sensor).GetMemento().Properties).AddValue("Info\\Calibrated", true);
            ((DataNode)other.GetHWObject(sensor).GetMemento().Properties).AddValue("Info\\Serial", "4711");
            // Index 1 is the unused Channel 2, so moving its signal to X12.8 adds no line to the
            // report.
            Rewire(other, sensor, 1, "X12.8");
            ComparisonManager manager = new ComparisonManager();

            new Check().CheckCompatibility(host.Spec, manager, other);

            // The parameter found only on the copy is reported before the one found only on the
            // host. Both come after the actuator's pin lines and before the sensor's.
            Assert.Equal(new[] { "9: X1.1", "9: X1.2", "5: Info\\Serial, 4711", "6: Info\\Calibrated, True", "9: X12.1", "9: X12.2" },
                Report(manager));
        }
    }
}
