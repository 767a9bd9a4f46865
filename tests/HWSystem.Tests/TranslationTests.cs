/*
 * Checks how TranslationService turns items from a host with boards into display names, icon file
 * names and resource file lists. The items are a board, a rack tree item, an offered board and a
 * channel pin. A message lookup on a pin is expected to return the text passed in unchanged.
 */
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.Translation;
using Xunit;

namespace HWSystem.Tests
{
    public class TranslationTests
    {
        [Fact]
        public void ServiceTranslatesItemsTopologyClassesAndPins()
        {
            Host host = new Host().WithBoards();
            StructureItem board = host.Item(16, 2901);
            // The cast to ChannelStructureItem is what exposes Pins; the test uses the first pin
            // of IOChannel 1 on the slot 16 board.
            IPin pin = ((ChannelStructureItem)host.Item(16, 2901, "IOChannel", 1)).Pins.First();

            Assert.Equal("DS2901 Battery Control Board (Slot: 16)", TranslationService.Translate(board, TranslatableProperty.DisplayName));
            Assert.Equal("Board-IO.svg.16x16.png", TranslationService.Translate(board, TranslatableProperty.Icon));
            // The expected order puts the board's own file first and the topology file after it.
            Assert.Equal(new[] { "DS2901", "TypeATopology" }, TranslationService.GetResourceFilenames(board));
            Assert.Equal(new[] { "TypeARack", "TypeATopology" },
                TranslationService.GetResourceFilenames(host.Spec.GetTreeItem(host.Topology.GetElements("Rack").Single().ModulePosition)));

            TopologyHWSystemClassBase offered = host.Offered(2671);
            Assert.Equal("DS2671 BUS board. Slot: 13", TranslationService.Translate(offered, TranslatableProperty.DisplayName));
            // An offered board is expected to list only its own type file, with no topology file.
            Assert.Equal(new[] { "DS2671" }, TranslationService.GetResourceFilenames(offered));

            Assert.Equal("X16.1", TranslationService.Translate(pin, TranslatableProperty.DisplayName));
            Assert.Equal("Pin.svg.16x16.png", TranslationService.Translate(pin, TranslatableProperty.Icon));
            // The third argument is expected back as the result.
            Assert.Equal("kept", TranslationService.Translate(pin, TranslatableProperty.Message, "kept"));
        }
    }
}
