/*
 * Tests the lookup of the hardware library registered under "HWLib" in Singleton. With it
 * registered, Get("SmartHil") returns a tree of the system's boards and their channels. Once the
 * registration is removed, Get returns null and a warning is logged.
 */
using System.Linq;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.HWSystem.Log;
using torneTec.HostCoreServer.Stubs;
using torneTec.HostCoreServer.SystemConfiguration;
using Xunit;

namespace HWSystem.Tests
{
    public class HardwareLibraryTests
    {
        [Fact]
        public void LibraryListsTheBoardsOfTheSystem()
        {
            Singleton.Register("HWLib", new HWLibrary());

            ITreeItem root = Singleton.GetObject<IHwLibrary>().Get("SmartHil");

            Assert.Equal("SmartHil", root.Name);
            Assert.Equal(new[] { "DS2510 Processor Board", "DS2601 Actuator Board (Slot: 0)", "DS2621 Sensor Board (Slot: 0)",
                "DS2642 FIU Board (Slot: 0)", "DS2671 Bus Board (Slot: 0)", "DS2901 Battery Control Board (Slot: 0)" },
                root.SubTreeItems.Cast<ITreeItem>().Select(i => i.Name));
            // ElementAt(1) is the DS2601 actuator board, whose two channels form its subtree.
            ITreeItem board = root.SubTreeItems.Cast<ITreeItem>().ElementAt(1);
            Assert.Equal(new[] { "Channel 1", "Channel 2" }, board.SubTreeItems.Cast<ITreeItem>().Select(i => i.Name));
        }

        [Fact]
        public void WithoutHardwareLibraryAWarningIsLoggedAndNothingListed()
        {
            // The singletons are shared by all tests, so the finally block registers a new library
            // again for the tests that follow.
            Singleton.Remove("HWLib");
            try
            {
                Assert.Null(Singleton.GetObject<IHwLibrary>().Get("SmartHil"));
                Assert.Contains("WARN HardwareLibrary: Main Hardware library was not created", LoggerFactory.Entries);
            }
            finally
            {
                Singleton.Register("HWLib", new HWLibrary());
            }
        }
    }
}
