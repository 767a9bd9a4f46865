/*
 * Holds a hardware configuration: a collection of configured module blocks, a hardware topology,
 * and a tree of structure items built from both and keyed by module position. Setting or reloading
 * a topology, reading a saved configuration, and every item data change all end in
 * CreateModuleBrowser. That method rebuilds the tree from the topology, adds transient items for
 * selected positions the topology lacks, and rewires the item and block event handlers. Events
 * from the block collection, the topology's hardware access and the tree event broker are
 * re-raised from this object. The nested SerializationSlave loads and saves the topology stream,
 * while Read and Write move the application section and module blocks through serializer nodes in
 * a fixed child order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.DataStoring;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Log;
using torneTec.HostCoreServer.HWSystem.Serialization;
using torneTec.HostCoreServer.HWSystem.Serialization.Migrate;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    /// <summary>
    /// All configuration data belonging to a hardware configuration.
    /// <seealso cref="ITreeCreator"/>
    /// </summary>
    public class HWSystemSpecification : IEnumerable<BlockWrapper>,
                                         ITreeContainer, IHwConfigurationComponent
    {
        /// <summary>
        /// Takes only the application type from the system configuration and delegates to the
        /// string constructor.
        /// </summary>
        public HWSystemSpecification(ISystemConfiguration systemConfiguration)
            : this(systemConfiguration.ApplicationType)
        {
        }

        private readonly string applicationType;

        // we store all created tree items here, because we have lazy initialized tree items
        // see CreateModuleBrowser()
        private IDictionary<ModulePosition, IStructureItem> allTreeItems = new Dictionary<ModulePosition, IStructureItem>();
        /// <summary>
        /// Created lazily by GetCreator, and reset rather than replaced at each tree rebuild.
        /// </summary>
        private ConfigurationItemCreator creator;
        private readonly HWConfigCollection hwConfig;
        /// <summary>
        /// Receives the memento of every hardware object of each topology that is set or modified;
        /// transient tree items and written module blocks look their mementos up here by position.
        /// </summary>
        private IMementoContainer mementoContainer = new MementoContainer();
        private readonly SerializationSlave serSlave;
        /// <summary>
        /// Current topology; null until one is set and again after TreeRoot is set to null. Its
        /// events are subscribed only while it is held here.
        /// </summary>
        private ITopology topology;
        /// <summary>
        /// Chosen once by application type in GetTreeCreator and kept for all later rebuilds.
        /// </summary>
        private ITreeCreator treeCreator;
        /// <summary>
        /// Set by SetTreeRoot to the first TopologyWrapper in the rebuilt tree; stays null when the
        /// tree has none.
        /// </summary>
        private IStructureItem treeRoot;
        private object syncRoot = new object();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="applicationType">the application type hinting on how to search the tree for compatible components.</param>
        public HWSystemSpecification(string applicationType)
        {
            this.applicationType = applicationType;
            this.hwConfig = new HWConfigCollection(this);
            // Lets block changes of the collection reach listeners of this object's BlockChanged,
            // with this object as sender.
            hwConfig.BlockChanged += hwConfig_BlockChanged;
            serSlave = new SerializationSlave(this);
        }

        #region ITreeContainer
        public string ApplicationType
        {
            get { return applicationType; }
        }

        public ComponentType ComponentType
        {
            get => ComponentType.Default;
        }

        public string Filename
        {
            get { return serSlave.Filename; }
            set { serSlave.Filename = value; }
        }

        public IMementoContainer MementoContainer
        {
            get { return mementoContainer; }
        }

        public string Name
        {
            get
            {
                return "HWApplication";
            }
        }

        public ITopology Topology
        {
            get
            {
                return InternalTopology;
            }
        }

        public ITreeItem TreeRoot
        {
            get
            {
                return treeRoot;
            }
            set
            {
                // Clearing drops the root and detaches and forgets the topology, but leaves
                // allTreeItems and the configured blocks as they are.
                if (value == null && treeRoot != null)
                {
                    treeRoot = null;
                    CleanTopologyEvents();
                    topology = null;
                }
                // A non-null value is taken as a TopologyWrapper and its topology goes through
                // SetTopology; treeRoot is then set by that rebuild, not assigned from value
                // directly.
                if (value != null)
                {
                    TopologyWrapper topologyItem = value as TopologyWrapper;
                    SetTopology(topologyItem.HWTopology);
                }
            }
        }

        public IList TreeRoots
        {
            get
            {
                // Yields a one-element array holding the root, or an empty array when no root is
                // set.
                return TreeRoot != null ? new[] { TreeRoot } : new ITreeItem[0];
            }
        }

        public IBlock CreateBlock(ITreeItem treeItem)
        {
            return null;
        }

        public void CreateDefaultConfiguration()
        {
            // Empties the block collection so the rebuild starts without any configured blocks.
            hwConfig.Clear();
            CreateModuleBrowser();
        }

        public BlockWrapper GetConfigElement(ModulePosition modulePosition)
        {
            return hwConfig.GetConfigElement(modulePosition);
        }

        /// <summary>
        /// Creates the creator once and binds it to the block collection; later calls return the
        /// same instance, which InitCreator resets before each rebuild.
        /// </summary>
        public IConfigurationItemCreator GetCreator()
        {
            if (creator == null)
            {
                creator = new ConfigurationItemCreator(ApplicationType, this);
                creator.HWconfig = hwConfig;
            }
            return creator;
        }

        /// <summary>
        /// Enumerates hwConfig.GetConfiguredElements(), whereas the non-generic enumerator further
        /// down returns hwConfig's own enumerator.
        /// </summary>
        public IEnumerator<BlockWrapper> GetEnumerator()
        {
            foreach (BlockWrapper item in hwConfig.GetConfiguredElements())
            {
                yield return item;
            }
        }

        /// <summary>
        /// Returns null when no tree item exists at the position, since TryGetValue leaves item at
        /// its default.
        /// </summary>
        public IStructureItem GetTreeItem(ModulePosition position)
        {
            IStructureItem item;
            allTreeItems.TryGetValue(position, out item);
            return item;
        }

        public void Init()
        {
        }

        /// <summary>
        /// Does nothing until GetCreator has created the creator.
        /// </summary>
        public void InitCreator()
        {
            if (creator != null)
            {
                creator.Reset();
            }
        }

        /// <summary>
        /// Only reads and returns the topology from a file; unlike the storage overload, it does
        /// not make the result the current topology.
        /// </summary>
        public ITopology LoadTopology(string filename)
        {
            return serSlave.ReadTopology(filename);
        }

        /// <summary>
        /// Loads from the storage part and makes the result current through SetTopology, which also
        /// rebuilds the tree; a null result clears the current topology the same way.
        /// </summary>
        public void LoadTopology(IStoragePart context)
        {
            ITopology topology = serSlave.LoadTopology(context);
            SetTopology(topology);
        }

        public void Read(ICoreSerializeNode hwsystem)
        {
            // The first child decides the format. A node named HWSystem marks the older layout, so
            // the whole input is migrated; otherwise the input itself has the application section
            // at child 0 and the module blocks at child 1, matching what Write creates.
            ICoreSerializeNode hwSystem = hwsystem.Nodes.Item(0);
            if (hwSystem.Name == "HWSystem")
            {  // migration needed
                var migrator = new HWSystem.Serialization.Migrate.MigrationProvider(new HWSystem.Serialization.Migrate.Migrator());
                hwSystem = migrator.MigrateItem(hwsystem);
            }
            else
            {
                hwSystem = hwsystem;
            }

            // Handlers stay on the broker only for its lifetime. Its TreesChanged notifications
            // are re-raised from this object, and the broker is disposed when the block ends.
            using (ITreesEventBroker eventBroker = TreeEventBrokerFactory.Create(this))
            {
                eventBroker.TreesChanged += eventBroker_TreesChanged;

                ConfigurationSerializer configSerializer = new ConfigurationSerializer();
                ApplicationSerializer appSerializer = new ApplicationSerializer();
                // The application serializer gets hwConfig.SelectElement as its callback for the
                // first section, together with the mementos.
                appSerializer.Deserialize(hwConfig.SelectElement, hwSystem.Nodes.Item(0),
                    MementoContainer);
                ICoreSerializeNode moduleBlocks = hwSystem.Nodes.Item(1);
                // Existing blocks are dropped before the saved ones are added.
                hwConfig.Clear();
                for (int i = 0; i < moduleBlocks.Nodes.Count; i++)
                {
                    ICoreSerializeNode node = moduleBlocks.Nodes.Item(i);
                    IHWObjectConfiguration configuration = configSerializer.Deserialize(node, MementoContainer);
                    // Nodes for which the configuration serializer returns null are skipped, so
                    // they add neither a block nor application data.
                    if (configuration != null)
                    {
                        BlockWrapper wrapper = new BlockWrapper(configuration, hwConfig);
                        hwConfig.AddConfigModuleBlock(wrapper);
                        // Per-block application data is applied only after the wrapper is in the
                        // collection.
                        appSerializer.Deserialize(wrapper, node);
                    }
                }
                // Rebuilds the tree once, after all blocks are in place.
                CreateModuleBrowser();
            }
        }

        public void ReadConfiguration()
        {
            // Without a topology there is nothing to read into, so this returns quietly.
            if (InternalTopology == null)
            {
                return;
            }
            // Walks the topology's elements rather than the blocks: a block whose position has no
            // element is not touched, and an element without a block is skipped.
            foreach (var item in InternalTopology.GetElements())
            {
                BlockWrapper iWrapper = hwConfig.GetConfigElement(item.ModulePosition);
                if (iWrapper != null)
                {
                    iWrapper.Block.InitStructure("Read.Configuration", item);
                }
            }
        }

        public void RemoveTopology()
        {
        }

        public void SaveTopology(ITransactionToken transactionToken)
        {
            serSlave.SaveTopology(transactionToken);
        }

        public void SetTopology(ITopology topology)
        {
            // Mementos are added before the switch, so the rebuild below can read them by
            // position.
            AddMementos(topology);

            using (ITreesEventBroker eventBroker = TreeEventBrokerFactory.Create(this))
            {
                eventBroker.TreesChanged += eventBroker_TreesChanged;

                // Detaching from the old topology before replacing it keeps handlers from piling
                // up. Calling this again with the same topology, as HardwareAccess_TopologyChanged
                // does, unsubscribes and resubscribes each handler once.
                CleanTopologyEvents();
                this.topology = topology;
                AddTopologyEvents();
                CreateModuleBrowser();
            }
        }

        private void AddMementos(ITopology topology)
        {
            // Does nothing for a null topology. This runs on every SetTopology and every
            // TopologyModified, so the container receives the mementos again each time.
            if (topology != null)
            {
                foreach (IHardwareObject hardwareObject in topology.GetElements())
                {
                    this.MementoContainer.AddMemento(hardwareObject.GetMemento());
                }
            }
        }

        public void SetTopology(ITreeItem treeItem)
        {
        }

        public void Write(ICoreSerializeNode node)
        {
            ConfigurationSerializer configSerializer = new ConfigurationSerializer();
            ApplicationSerializer appSerializer = new ApplicationSerializer();
            // The Application node is created first and ModuleBlocks second, giving the child
            // order 0 and 1 that Read expects.
            ICoreSerializeNode application = node.Nodes.Create("Application");
            appSerializer.Serialize(hwConfig.GetSelected(), application, MementoContainer);
            // Positions whose module type is the literal Board are gathered from the block
            // collection and written into the same Application node after the selection.
            List<ModulePosition> boardPositions = new List<ModulePosition>();
            foreach (BlockWrapper block in hwConfig)
            {
                if (block.ModulePosition.ModuleType == "Board")
                {
                    boardPositions.Add(block.ModulePosition);
                }
            }
            appSerializer.Serialize(boardPositions, application, MementoContainer);

            ICoreSerializeNode moduleBlocks = node.Nodes.Create("ModuleBlocks");
            // Iterating this uses GetConfiguredElements. Each block is written with the memento
            // stored for its position, and application data is added only when the serializer
            // returned a node.
            foreach (BlockWrapper wrapper in this)
            {
                ICoreSerializeNode newNode = configSerializer.Serialize(
                    wrapper.Block, MementoContainer.GetMemento(wrapper.ModulePosition), moduleBlocks);
                if (newNode != null)
                {
                    appSerializer.Serialize(wrapper, newNode);
                }
            }
        }

        public void WriteConfiguration()
        {
            if (InternalTopology == null)
            {
                return;
            }
            // Puts the hardware access into an update bracket; the finally makes EndUpdate run
            // even when InitStructure throws partway through the elements.
            InternalTopology.HardwareAccess.BeginUpdate();
            try
            {
                foreach (var item in InternalTopology.GetElements())
                {
                    BlockWrapper iWrapper = hwConfig.GetConfigElement(item.ModulePosition);
                    if (iWrapper != null)
                    {
                        iWrapper.Block.InitStructure("Write.Configuration", item);
                    }
                }
            }
            finally
            {
                InternalTopology.HardwareAccess.EndUpdate();
            }
        }
        #endregion

        #region ITreeContainer
        /// <summary>
        /// The channel tree items, used or not.
        /// </summary>
        public IEnumerable AllChannels
        {
            get
            {
                // Evaluated lazily: each enumeration filters whatever dictionary allTreeItems
                // holds when it starts, and yields only the items that are IChannel.
                foreach (IStructureItem item in allTreeItems.Values)
                {
                    if (item is IChannel)
                    {
                        yield return item;
                    }
                }
            }
        }

        ICollection<IStructureItem> ITreeContainer.AllTreeItems
        {
            get
            {
                // Returns the live Values view of the current dictionary; once a rebuild replaces
                // the dictionary, a view taken earlier keeps showing the old items.
                return allTreeItems.Values;
            }
        }

        public event System.EventHandler<BlockChangedEventArgs> BlockChanged;

        /// <summary>
        /// event handler for checking the compatibility
        /// </summary>
        public event CheckCompatibiltyDelegate OnCompatibilityCheck;

        /// <summary>
        /// Progress event to show ongoing process
        /// </summary>
        public event System.EventHandler<HardwareBusyEventArgs> Progress;

        public event System.EventHandler<TreesChangedEventArgs> TreesChanged;
        #endregion

        #region internals
        internal ICollection<ModulePosition> AllTreeItemsKeys
        {
            get
            {
                // Live key view of the current dictionary, with the same caveat after a rebuild as
                // AllTreeItems.
                return this.allTreeItems.Keys;
            }
        }

        internal IModulePositionCompare ChildFinder
        {
            get
            {
                // Created on first use from the application type and reused; AddTransientTreeItems
                // uses it to find child positions.
                if (this.childFinder == null)
                {
                    this.childFinder = ModulePositionCompareFactory.GetComparer(null, ApplicationType);
                }

                return this.childFinder;
            }
        }

        internal IStructureItem GetStructureItem(ModulePosition position)
        {
            IStructureItem item;
            // Same lookup as GetTreeItem, with null for an unknown position.
            allTreeItems.TryGetValue(position, out item);
            return item;
        }
        #endregion

        private void HardwareAccess_HardwareBusy(object sender, HardwareBusyEventArgs e)
        {
            // Re-raises hardware busy notifications as Progress with this object as sender;
            // subscribed only while a topology is current.
            if (Progress != null)
            {
                Progress(this, e);
            }
        }

        #region events
        public event EventHandler TopologyModified;
        #endregion

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Walks hwConfig directly rather than through GetConfiguredElements.
            return hwConfig.GetEnumerator();
        }
        #endregion

        private void eventBroker_TreesChanged(object sender, TreesChangedEventArgs e)
        {
            // Shared path for every broker block and for HardwareAccess_TopologyChanged to
            // re-raise tree changes with this object as sender.
            if (TreesChanged != null)
            {
                TreesChanged(this, e);
            }
        }

        private void hwConfig_BlockChanged(object sender, BlockChangedEventArgs e)
        {
            if (BlockChanged != null)
            {
                BlockChanged(this, e);
            }
        }

        private void topology_TopologyModified(object sender, EventArgs e)
        {
            // Refreshes the mementos from the changed topology before announcing the change, then
            // rebuilds the tree inside a broker so that the resulting tree changes are re-raised.
            AddMementos(topology);
            if (TopologyModified != null)
            {
                TopologyModified(this, new EventArgs());
            }

            using (ITreesEventBroker eventBroker = TreeEventBrokerFactory.Create(this))
            {
                eventBroker.TreesChanged += eventBroker_TreesChanged;
                CreateModuleBrowser();
            }
        }

        #region private props
        /// <summary>
        /// Gets the internal topology.
        /// </summary>
        /// <value>The internal topology.</value>
        private ITopology InternalTopology
        {
            get
            {
                return topology;
            }
        }

        private ILogger Logger
        {
            get
            {
                // Fetched from the factory on each access instead of being cached in a field.
                return LoggerFactory.GetLogger(typeof(HWSystemSpecification));
            }
        }
        #endregion

        #region private methods
        private void AddTopologyEvents()
        {
            // Counterpart of CleanTopologyEvents; both handle the same three events, so every add
            // is matched by a remove when the topology changes.
            if (topology != null)
            {
                topology.HardwareAccess.HardwareBusy += HardwareAccess_HardwareBusy;
                topology.HardwareAccess.TopologyChanged += HardwareAccess_TopologyChanged;
                topology.TopologyModified += topology_TopologyModified;
            }
        }

        private void HardwareAccess_TopologyChanged(object sender, EventArgs e)
        {
            // Re-applies the same topology, which re-subscribes and rebuilds the tree. It then
            // raises a Refresh for the new root directly, without a broker, with null as the first
            // argument of the event args.
            SetTopology(topology);
            Dictionary<ITreeItem, TreeModification> modifications = new Dictionary<ITreeItem, TreeModification>();
            modifications.Add(TreeRoot, TreeModification.Refresh);
            eventBroker_TreesChanged(this, new TreesChangedEventArgs(null, modifications));
        }

        private void AddTransientTreeItems()
        {
            // Each selected position that the topology tree lacks gets an item built from its
            // memento and marked transient. ChildFinder then supplies the complete subtree
            // positions under that position, and any still missing are added the same way. For
            // example, a selected module absent from the topology becomes one transient item, plus
            // one for each missing child position the comparer reports.
            IConfigurationItemCreator creator = GetCreator();
            ITreeCreator builder = GetTreeCreator();

            foreach (ModulePosition position in hwConfig.GetSelected())
            {
                if (!allTreeItems.ContainsKey(position))
                {
                    IStructureItem item = builder.CreateTreeItem(MementoContainer.GetMemento(position), creator);
                    MarkItemAsTransient(item);
                    AddTreeItem(position, item);
                }

                foreach (ModulePosition childPosition in
                    ChildFinder.GetCompleteTreePart(allTreeItems.Keys, position))
                {
                    if (!allTreeItems.ContainsKey(childPosition))
                    {
                        IStructureItem childItem = builder.CreateTreeItem(MementoContainer.GetMemento(childPosition),
                            creator);
                        MarkItemAsTransient(childItem);
                        AddTreeItem(childPosition, childItem);
                    }
                }
            }
        }

        private void AddTreeItem(ModulePosition position, IStructureItem transientItem)
        {
            // Dictionary.Add throws on a duplicate position, which is why both callers check
            // ContainsKey first.
            allTreeItems.Add(position, transientItem);
        }

        private void CleanTopologyEvents()
        {
            if (topology != null)
            {
                topology.HardwareAccess.HardwareBusy -= HardwareAccess_HardwareBusy;
                topology.TopologyModified -= topology_TopologyModified;
                topology.HardwareAccess.TopologyChanged -= this.HardwareAccess_TopologyChanged;
            }
        }

        private void ClearTreeItemEvents()
        {
            // Must run while allTreeItems still holds the old items, so their handlers are removed
            // before the dictionary is replaced.
            foreach (IStructureItem item in allTreeItems.Values)
            {
                IDisplayItemEvent itemEvent = item as IDisplayItemEvent;
                if (itemEvent != null)
                {
                    itemEvent.DataChanged -= itemEvent_DataChanged;
                }
            }
        }

        private void ConnectBlocks()
        {
            // Hard cast: every configured element must implement IDisplayItemEvent, or an
            // InvalidCastException is thrown.
            foreach (var block in hwConfig.GetConfiguredElements())
            {
                ((IDisplayItemEvent)block).DataChanged += itemEvent_DataChanged;
            }
        }

        private void ConnectTreeItemEvents()
        {
            foreach (IStructureItem item in allTreeItems.Values)
            {
                IDisplayItemEvent itemEvent = item as IDisplayItemEvent;
                if (itemEvent != null)
                {
                    itemEvent.DataChanged += itemEvent_DataChanged;
                }
            }
        }

        private void CreateModuleBrowser()
        {
            // Resets the creator and drops the root first, so a tree without a TopologyWrapper
            // ends with a null root.
            InitCreator();
            treeRoot = null;

            IConfigurationItemCreator creator = GetCreator();
            //Builder
            var builtItems = GetTreeCreator().CreateTreeItems(Topology, creator);
            // Old handlers come off the old items and blocks before the dictionary is swapped;
            // otherwise the discarded items would still reach itemEvent_DataChanged.
            ClearTreeItemEvents();
            DisconnectBlocks();
            allTreeItems = builtItems;
            // Everything the topology produced is marked real before transient items are added, so
            // only items added afterwards carry the transient state.
            MarkItemsAsReal();
            AddTransientTreeItems();
            // Handlers are attached after the transient items exist, so those items report changes
            // too.
            ConnectTreeItemEvents();
            ConnectBlocks();
            SetTreeRoot();
        }

        private void DisconnectBlocks()
        {
            // Mirrors ConnectBlocks, with the same hard cast.
            foreach (var block in hwConfig.GetConfiguredElements())
            {
                ((IDisplayItemEvent)block).DataChanged -= itemEvent_DataChanged;
            }
        }

        private ITreeCreator GetTreeCreator()
        {
            // Found once through AssemblyLoader by a TreeCreatorAttribute for the application
            // type, then cached.
            if (treeCreator == null)
            {
                treeCreator = AssemblyLoader.CreateObjectHavingAttribute<ITreeCreator>(new TreeCreatorAttribute(ApplicationType));
            }
            return treeCreator;
        }

        private static void MarkItemAsReal(IStructureItem realItem)
        {
            // Only StructureItem instances carry a state; other item types are left unchanged,
            // here and in MarkItemAsTransient.
            StructureItem item = realItem as StructureItem;
            if (item != null)
            {
                item.SetState(ItemState.Real);
            }
        }

        private static void MarkItemAsTransient(IStructureItem transientItem)
        {
            StructureItem item = transientItem as StructureItem;
            if (item != null)
            {
                item.SetState(ItemState.Transient);
            }
        }

        private void MarkItemsAsReal()
        {
            foreach (IStructureItem item in allTreeItems.Values)
            {
                MarkItemAsReal(item);
            }
        }

        private void SetTreeRoot()
        {
            // Takes the first TopologyWrapper in dictionary enumeration order, hands it the
            // current topology and stops.
            foreach (KeyValuePair<ModulePosition, IStructureItem> item in allTreeItems)
            {
                TopologyWrapper top = item.Value as TopologyWrapper;
                if (top != null)
                {
                    top.SetTopology(InternalTopology);
                    treeRoot = top;
                    break;
                }
            }
        }

        private void itemEvent_DataChanged(object sender, ModulePositionEventArgs e)
        {
            // Runs for every data change of a tree item or configured block. A selection event
            // first selects or deselects its position. If the position has a block, its selection
            // is then recomputed from its channels and takes precedence: a block with two
            // channels, one of them used, stays selected even after a deselect event. The tree is
            // rebuilt at the end, so each change replaces all tree items.
            using (ITreesEventBroker eventBroker = TreeEventBrokerFactory.Create(this))
            {
                eventBroker.TreesChanged += eventBroker_TreesChanged;
                Logger.Debug("Channel selection changed");

                ChannelSelectionEventArgs selectionArgs = e as ChannelSelectionEventArgs;
                if (selectionArgs != null)
                {
                    if (selectionArgs.Selected)
                    {
                        hwConfig.SelectElement(e.Position);
                    }
                    else
                    {
                        hwConfig.DeselectElement(e.Position);
                    }
                }

                BlockWrapper block = hwConfig.GetConfigElement(e.Position);
                if (block != null)
                {
                    bool anyChannelUsed = false;
                    foreach (SystemConfiguration.ISubBlock subBlock in block.SubBlocks)
                    {
                        SystemConfiguration.IChannel channel = subBlock as SystemConfiguration.IChannel;
                        if (channel != null)
                        {
                            anyChannelUsed = anyChannelUsed || channel.IsUsed;
                        }
                    }
                    if (anyChannelUsed)
                    {
                        hwConfig.SelectElement(e.Position);
                    }
                    else
                    {
                        hwConfig.DeselectElement(e.Position);
                    }
                }

                CreateModuleBrowser();
            }
        }

        private IModulePositionCompare childFinder;

        /// <summary>
        /// Handles topology persistence for its parent: the storage-based load and save use a fixed
        /// item name inside the storage part, while ReadTopology reads from a plain file path.
        /// </summary>
        private class SerializationSlave
        {
            const string StoragePath = "HardwareTopology.htf";
            private readonly HWSystemSpecification parent;

            private string filename;
            private readonly ILogger logger = LoggerFactory.GetLogger(typeof(SerializationSlave));

            internal SerializationSlave(HWSystemSpecification sysSpec)
            {
                parent = sysSpec;
            }

            public ILogger Logger
            {
                get
                {
                    return this.logger;
                }
            }

            internal string Filename
            {
                get { return filename; }
                set { filename = value; }
            }

            internal ITopology LoadTopology(IStoragePart context)
            {
                // Opens the HardwareTopology.htf item for reading and deserializes it with the
                // deserializer found for an empty serializer key. If none is found, a warning is
                // logged and null is returned; the stream is closed in every case.
                IStorageItem item = context.GetStorageItem(StoragePath);
                ITopology topology = null;
                using (System.IO.Stream str = item.Open(StorageItemMode.Read))
                {
                    IDeserializer topDs = AssemblyLoader.CreateObjectHavingAttribute<IDeserializer>(new SerializerAttribute(""));
                    if (topDs != null)
                    {
                        topology = topDs.Deserialize(str);
                    }
                    else
                    {
                        Logger.Warn("Could not load deserializer. Topology will not be loaded");
                    }
                }
                return topology;
            }

            internal ITopology ReadTopology(string filename)
            {
                // Validates the path first, so a null or missing file throws before anything is
                // created. A builder missing from the loader yields null, and a deserialized
                // topology gets InitializeStructure before it is returned.
                CheckIfValidFilename(filename);

                ITopology hwTopology = null;
                var topBuild = AssemblyLoader.CreateObject<ITopologyBuilder>("torneTec.HostCoreServer.HWSystem.Frame.Builder.ITopologyBuilder");
                if (topBuild != null)
                {
                    hwTopology = topBuild.GetDeserializer("").Deserialize(filename);
                    if (hwTopology != null)
                    {
                        hwTopology.InitializeStructure();
                    }
                }

                return hwTopology;
            }

            internal void SaveTopology(ITransactionToken transactionToken)
            {
                // A missing storage item is logged and skipped. Otherwise the item is opened for
                // writing under the transaction and the parent's topology is saved to it; with no
                // topology the stream is opened and closed without anything written.
                var item = transactionToken.Context.GetStorageItem(StoragePath);
                if (item == null)
                {
                    Logger.Warn("No transaction token. Topology will not be saved");
                    return;
                }
                using (System.IO.Stream str = item.Open(StorageItemMode.Write, transactionToken))
                {
                    if (parent.Topology != null)
                    {
                        parent.Topology.Save(str);
                    }
                    else
                    {
                        Logger.Debug("Creating empty topology file");
                    }
                }
            }

            private static void CheckIfValidFilename(string filename)
            {
                if (filename == null)
                {
                    throw new ArgumentNullException("filename");
                }
                else if (!System.IO.File.Exists(filename))
                {
                    throw new System.IO.FileNotFoundException(filename);
                }
            }
        }
        #endregion private methods

        public IPin GetPin(string id)
        {
            return null;
        }
    }
}
