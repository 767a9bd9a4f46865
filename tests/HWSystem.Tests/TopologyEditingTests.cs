using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;
using Xunit;

namespace HWSystem.Tests
{
    public class TopologyEditingTests
    {
        [Fact]
        public void HostBuildsASmartHilSystemAndAddsABoard()
        {
            Host host = new Host();
            Assert.Equal(new[] { "SMART-HIL System" }, host.Builder.GetCreatableElementClasses(null, null).Select(c => c.Name));

            host.WithBoards();
            Assert.Same(host.Spec.TreeRoot, host.System);
            Assert.Equal(new[] { "System", "Rack", "Unit", "CN", "IONode", "CON" },
                host.Topology.GetElements().Select(e => e.ModulePosition.ModuleType));

            ITreeItem board = host.Add(2621);
            Assert.Equal("DS2621 Sensor Board (Slot: 12)", board.Name);
            Assert.Equal(2, board.SubTreeItems.Count);
        }
    }
}
