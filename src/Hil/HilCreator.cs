using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Hil
{
    /// <summary>
    /// Builds the structure tree of a topology: a root item for the System, an item for every
    /// other element and a channel item for every IO channel of an IONode. The items are keyed by
    /// their positions.
    /// </summary>
    [TreeCreator("BDH")]
    [TreeCreator("PSSC")]
    public class HilCreator : ITreeCreator
    {
        /// <summary>
        /// The items of all elements, each of which is also offered a configuration element. A
        /// null topology gives an empty tree.
        /// </summary>
        public IDictionary<ModulePosition, IStructureItem> CreateTreeItems(ITopology topology, IConfigurationItemCreator creator)
        {
            Dictionary<ModulePosition, IStructureItem> items = new Dictionary<ModulePosition, IStructureItem>();
            if (topology != null)
            {
                foreach (IHardwareObject hardwareObject in topology.GetElements())
                {
                    creator.CreateConfigurationElement(hardwareObject);
                    AddItems(items, hardwareObject.GetMemento(), creator);
                }
            }
            return items;
        }

        /// <summary>
        /// The items of one element and its channels.
        /// </summary>
        public IDictionary<ModulePosition, IStructureItem> CreateTreeItems(IHWMemento memento, IConfigurationItemCreator creator)
        {
            Dictionary<ModulePosition, IStructureItem> items = new Dictionary<ModulePosition, IStructureItem>();
            AddItems(items, memento, creator);
            return items;
        }

        /// <summary>
        /// The one item of an element: a root item for the System, a channel item for an IO
        /// channel, a plain item otherwise.
        /// </summary>
        public IStructureItem CreateTreeItem(IHWMemento memento, IConfigurationItemCreator creator)
        {
            switch (memento.ModulePosition.ModuleType)
            {
                case "System":
                    return creator.CreateRootItem(memento);
                case "IOChannel":
                    return creator.CreateChannelTreeItem(memento);
                default:
                    return creator.CreateTreeItem(memento);
            }
        }

        private void AddItems(IDictionary<ModulePosition, IStructureItem> items, IHWMemento memento, IConfigurationItemCreator creator)
        {
            items[memento.ModulePosition] = CreateTreeItem(memento, creator);
            if (memento.ModulePosition.ModuleType == "IONode")
            {
                foreach (IIOComponentMemento component in ((IIONodeMemento)memento).Components)
                {
                    foreach (IIOChannelMemento channel in component.Channels)
                    {
                        items[channel.ModulePosition] = creator.CreateChannelTreeItem(channel);
                    }
                }
            }
        }
    }
}
