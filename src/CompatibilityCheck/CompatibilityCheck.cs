/*
 * Compares a stored topology with another one and returns a tree of results. The walk starts at
 * the stored topology's topmost positions and recurses through ModulePositionCompare, so it
 * follows the stored hierarchy. Each stored element is looked up by the same position in the other
 * topology. For an IONode, each selected channel is matched by its IOCNET address and each of its
 * signals by name, and the pins wired to both signals are compared. Elements that exist only in
 * the other topology are never visited.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Traverse;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck
{
    /// <summary>
    /// Walks the stored topology along its hierarchy and looks each element up by position in the
    /// other topology. An element the other lacks is missing; for the others the parameters of
    /// their mementos are compared, and for a board the channels in use with the pins their
    /// signals are wired to.
    /// </summary>
    public class CompatibilityCheck : ICompatibilityCheck
    {
        /// <summary>
        /// The channel parameter whose value is the address; it is used to filter by
        /// selectedChannels and to pair channels across the two topologies.
        /// </summary>
        private const string AddressParameter = "IOCNET_ADDRESS";

        /// <summary>
        /// The root result is built from two empty, non-null parameter sets, so it has no parameter
        /// differences and IsMissing is false.
        /// </summary>
        private static readonly KeyValuePair<string, object>[] noParameters = new KeyValuePair<string, object>[0];

        private readonly IModulePositionCompare hierarchy = new ModulePositionCompare();

        /// <summary>
        /// The result of the whole topology, whose children are its topmost elements.
        /// </summary>
        public IHWObjectResult Compare(ITopology stored, ITopology other, List<string> selectedChannels)
        {
            // Positions come from the stored topology only, and both the parent search and the
            // child search run over this one list.
            List<ModulePosition> positions = stored.GetElements().Select(e => e.ModulePosition).ToList();
            HWObjectResult result = new HWObjectResult(noParameters, noParameters);
            // A position is topmost when GetParent finds no ancestor among the stored positions.
            // Each GetParent call scans the whole list.
            foreach (ModulePosition position in positions.Where(p => hierarchy.GetParent(positions, p) == null))
            {
                result.Add(Compare(stored, other, selectedChannels, positions, position));
            }
            return result;
        }

        private IHWObjectResult Compare(ITopology stored, ITopology other, List<string> selectedChannels,
            List<ModulePosition> positions, ModulePosition position)
        {
            IHWMemento memento = stored.GetHWObject(position).GetMemento();
            IHardwareObject counterpart = other.GetHWObject(position);
            // If the other topology has nothing at this position, otherMemento stays null, and
            // HWObjectResult then reports the element as missing.
            IHWMemento otherMemento = counterpart == null ? null : counterpart.GetMemento();

            HWObjectResult result;
            if (position.ModuleType == "IONode")
            {
                BoardResult board = new BoardResult(memento.Name, position.Slot, memento, otherMemento);
                foreach (IIOChannelMemento channel in Channels(memento))
                {
                    // Channels whose address is not in selectedChannels are left out of the board
                    // result entirely.
                    if (selectedChannels.Contains(Address(channel)))
                    {
                        board.Add(CompareChannel(stored, other, channel, otherMemento));
                    }
                }
                result = board;
            }
            else
            {
                result = new HWObjectResult(memento, otherMemento);
            }

            // Children are visited even under a missing element, and each child is looked up in
            // the other topology on its own.
            foreach (ModulePosition child in hierarchy.GetDirectSubelements(positions, position))
            {
                result.Add(Compare(stored, other, selectedChannels, positions, child));
            }
            return result;
        }

        private static IChannelResult CompareChannel(ITopology stored, ITopology other, IIOChannelMemento channel, IHWMemento otherBoard)
        {
            string address = Address(channel);
            // The counterpart channel is found by address, not by position, among all channels of
            // all components of the other board.
            IIOChannelMemento otherChannel = otherBoard == null ? null : Channels(otherBoard).FirstOrDefault(c => Address(c) == address);
            ChannelResult result = new ChannelResult(address, channel, otherChannel);
            foreach (IIOSignalMemento signal in channel.Signals)
            {
                // If the other side has no signal of that name, its pin list is empty, so every
                // stored pin ends up in the signal's Missing list.
                IIOSignalMemento otherSignal = otherChannel == null ? null : otherChannel.Signals.FirstOrDefault(s => s.Name == signal.Name);
                result.Add(new SignalResult(signal.Name, ConnectedPins(stored, signal),
                    otherSignal == null ? new string[0] : ConnectedPins(other, otherSignal)));
            }
            return result;
        }

        private static IEnumerable<IIOChannelMemento> Channels(IHWMemento board)
        {
            return ((IIONodeMemento)board).Components.SelectMany(c => c.Channels);
        }

        private static string Address(IIOChannelMemento channel)
        {
            // If no parameter has that key, FirstOrDefault returns a default pair whose Value is
            // null. A value that is not a string also gives null.
            return channel.FirstOrDefault(p => p.Key == AddressParameter).Value as string;
        }

        /// <summary>
        /// The names of the pins the signal is wired to in the topology.
        /// </summary>
        private static ICollection<string> ConnectedPins(ITopology topology, ISignalMemento signal)
        {
            // Only a signal whose pin lies on an IIONode in that topology, and which matches a
            // signal of that node by pin, yields connected pin names; anything else yields an
            // empty list.
            IIONode node = topology.GetHWObject(signal.Pin) as IIONode;
            ISignal wired = node == null ? null : node.Signals.FirstOrDefault(s => signal.Pin.Equals(s.Pin));
            return wired == null ? new string[0] : wired.Connected.Select(s => s.Name).ToList();
        }
    }
}
