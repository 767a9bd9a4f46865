/*
 * Compares the hardware topology held by a system configuration tree root with a second topology
 * and turns the differences into nested message contexts on an IComparisonManager. A
 * CheckCompatibility overload pulls the topologies, collects the addresses of used channels, loads
 * the comparer by type name and calls Compare. If Compare returns a result, it walks that result
 * recursively. Each result node, channel and signal opens its own context inside its parent's, so
 * the messages follow the result tree. Every OpenContext is paired with a CloseContext, and the
 * whole walk sits inside one OpenComponent/CloseComponent bracket.
 */
namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.SystemConfiguration
{
    using torneTec.Common.MessageHandler;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.CompatibilityCheck.SystemConfiguration;
    using torneTec.HostCoreServer.HWSystem.Frame;
    using torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Diffs;
    using torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages;
    using torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Traverse;
    using torneTec.HostCoreServer.SystemConfiguration;
    using System.Collections.Generic;

    public class CompatibilityCheck
    {
        private const int Sub = 54;
        /// <summary>
        /// Read at type initialization from MessageHandlerConstants rather than being a
        /// compile-time constant; passed with Sub to every component and context opened here.
        /// </summary>
        private static readonly int Main = MessageHandlerConstants.mainModuleNo;
        private const string ModuleName = "";

        /// <summary>
        /// Returns false only when newTopology cannot supply a hardware topology; otherwise the
        /// answer comes from the overload that takes an ITopology.
        /// </summary>
        public bool CheckCompatibility(ISystemConfigurationComponent treeRoot, ITreeItem newTopology, IComparisonManager manager)
        {          
            ITopologyGetter newTopologyGetter = newTopology as ITopologyGetter;
            // HasTopology returns true when the getter or its topology is absent, and that case
            // ends the check with false.
            if (HasTopology(newTopologyGetter))
            {
                return false;
            }
            var topology = newTopologyGetter.HWTopology;
            return CheckCompatibility(treeRoot, manager, topology);
        }

        /// <summary>
        /// Returns false when the tree root is not a hardware component or its first tree root
        /// yields no topology. Otherwise it returns true, even when the checker cannot be created
        /// or Compare returns null and no messages are written.
        /// </summary>
        public bool CheckCompatibility(ISystemConfigurationComponent treeRoot, IComparisonManager manager, ITopology topology)
        {
            var hardwareComponent = treeRoot as IHwConfigurationComponent;
            if (hardwareComponent == null)
            {
                return false;
            }

            // Only the first entry of TreeRoots is consulted; a null or empty collection leads to
            // a false result.
            var getter = (treeRoot.TreeRoots != null && treeRoot.TreeRoots.Count > 0) ? treeRoot.TreeRoots[0] as ITopologyGetter : null;
            if (HasTopology(getter))
            {
                return false;
            }
            var newTopology = getter.HWTopology;
            var selectedTypes = GetSelectedChannels(hardwareComponent);

            // The checker is created by full type name at run time, so a failed load gives null
            // and the comparison is silently skipped.
            var checker = AssemblyLoader.CreateObject<ICompatibilityCheck>("torneTec.HostCoreServer.HWSystem.CompatibilityCheck.CompatibilityCheck");
            if (checker != null)
            {
                // The tree root's topology goes in first and the supplied topology second, with
                // the collected channel addresses as the third argument.
                var result = checker.Compare(newTopology, topology, selectedTypes);
                if (result != null)
                {
                    // Opening the component before traversing makes every context created by
                    // TraverseDiff belong to this tree root; CloseComponent must follow the
                    // traversal.
                    manager.OpenComponent(treeRoot, ModuleName, Main, Sub);
                    TraverseDiff(manager, result);
                    manager.CloseComponent(treeRoot);
                }
            }
            return true;
        }

        /// <summary>
        /// Collects the IOCNET_ADDRESS property of each used channel that is also an ITreeItem, in
        /// AllChannels order and keeping duplicates. Channels without that property are skipped.
        /// </summary>
        private static List<string> GetSelectedChannels(IHwConfigurationComponent hwComponent)
        {
            var types = new List<string>();
            foreach (IChannel channel in hwComponent.AllChannels)
            {
                var item = channel as ITreeItem;
                IConsistentValue value;
                if (channel.IsUsed && item != null && item.Properties.TryGetValue("IOCNET_ADDRESS", out value))
                {
                    // The value is cast directly, so a non-string property value throws
                    // InvalidCastException here.
                    var type = (string)value.Value;
                    types.Add(type);
                }
            }
            return types;
        }

        private static bool HasTopology(ITopologyGetter getter)
        {
            return (getter == null || getter.HWTopology == null);
        }

        /// <summary>
        /// Visits one result node and its subtree depth-first. A missing node gets one context with
        /// its board and channel messages and stops there, so its children are not visited. Any
        /// other node gets a context holding its parameter differences, its board channels if it is
        /// a board, and then the contexts of its children.
        /// </summary>
        private static void TraverseDiff(IComparisonManager comparer, IHWObjectResult result)
        {
            if (result.IsMissing)
            {
                var missingContext = comparer.OpenContext(Dummy, ModuleName, Main, Sub);
                var board = result as IBoardResult;
                if (board != null)
                {
                    BaseMessage message = new BoardIsMissing(board.Name, board.Slot);
                    comparer.AddMessage(new MessageParameters(message));

                    // Every channel of a missing board is reported as missing, one message per
                    // channel, after the board message.
                    foreach (IChannelResult channel in board.Channels)
                    {
                        message = new ChannelIsMissing(channel.Address);
                        comparer.AddMessage(new MessageParameters(message));
                    }
                }
                comparer.CloseContext(missingContext);
                return;
            }

            // Children's contexts are opened before this one is closed, which is what nests them
            // under it.
            string context = comparer.OpenContext(Dummy, ModuleName, Main, Sub);
            
            PrintMatch(comparer, result);

            var boardResult = result as IBoardResult;
            if(boardResult != null)
            {
                TraverseBoard(comparer, boardResult);
            }

            foreach (IHWObjectResult child in result.Children)
            {
                TraverseDiff(comparer, child);
            }

            comparer.CloseContext(context);
        }

        /// <summary>
        /// Opens one context per channel and, inside it, one per signal. For a signal whose Missing
        /// list is {"A1","A2"}, the text passed to MissingOldPins is "A1, A2".
        /// </summary>
        private static void TraverseBoard(IComparisonManager comparer, IBoardResult boardResult)
        {
            foreach (IChannelResult channel in boardResult.Channels)
            {
                string channelContext = comparer.OpenContext(Dummy, ModuleName, Main, Sub);
                PrintMatch(comparer, channel);

                foreach (ISignalResult signalResult in channel.Signals)
                {
                    string signalContext = comparer.OpenContext(Dummy, ModuleName, Main, Sub);

                    // Copying the enumerable into an array lets the count be checked before
                    // joining; an empty list adds no message.
                    string[] missing = new List<string>(signalResult.Missing).ToArray();
                    if (missing.Length != 0)
                    {
                        string missingSignals = string.Join(", ", missing);
                        var message = new MissingOldPins(signalResult.Name, missingSignals);
                        comparer.AddMessage(new MessageParameters(message));
                    }

                    string[] added = new List<string>(signalResult.Added).ToArray();
                    if (added.Length != 0)
                    {
                        string addedSignals = string.Join(", ", added);
                        var message = new NewPinconnection(signalResult.Name, addedSignals);
                        comparer.AddMessage(new MessageParameters(message));
                    }

                    string[] identical = new List<string>(signalResult.Identical).ToArray();
                    if (identical.Length != 0)
                    {
                        var message = new ConnectionIdentical(string.Join(", ", identical));
                        comparer.AddMessage(new MessageParameters(message));
                    }
                    comparer.CloseContext(signalContext);
                }
                comparer.CloseContext(channelContext);
            }
        }

        /// <summary>
        /// Writes added, then missing, then changed parameters, one message each, so this order is
        /// the order they appear in the current context.
        /// </summary>
        private static void PrintMatch(IComparisonManager comparer, IParameterResult result)
        {
            foreach (Diffs.NewParameter parameter in result.Added)
            {
                BaseMessage message = new Messages.NewParameter(parameter.Name, parameter.Value);
                comparer.AddMessage(new MessageParameters(message));
            }

            foreach (MissingParameter parameter in result.Missing)
            {
                BaseMessage message = new ParameterIsMissing(parameter.Name, parameter.Value);
                comparer.AddMessage(new MessageParameters(message));
            }

            foreach (ChangedParameter parameter in result.Changed)
            {
                BaseMessage message = new ParameterChanged(parameter.Name, parameter.Value, parameter.ChangedValue);
                comparer.AddMessage(new MessageParameters(message));
            }
        }
     
        /// <summary>
        /// A new MessageParameters is built on every read and given as the first argument of each
        /// OpenContext call.
        /// </summary>
        private static MessageParameters Dummy => new MessageParameters(new Messages.NewParameter("", ""));
    }
}
