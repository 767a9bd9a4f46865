/*
 * Exposes one hardware object configuration as a system configuration block by delegating most
 * members to the wrapped object, the shared HWConfigCollection and a display visitor. The
 * constructor picks a signal finder and builds one channel sub-block per module channel. It also
 * wires the name provider's changes to BlockChanged and subscribes to the data model node's action
 * events. The display visitor and both port arrays are built on first read and then reused. Tree
 * state and topology objects are looked up in the HWConfigCollection by the block's module
 * position.
 */
namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.AssemblyLoad;
    using torneTec.HostCoreServer.DataModelActions;
    using torneTec.HostCoreServer.HWSystem;
    using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
    using torneTec.HostCoreServer.HWSystem.Factory;
    using torneTec.HostCoreServer.HWSystem.Frame;
    using torneTec.HostCoreServer.SystemConfiguration;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <seealso cref="torneTec.HostCoreServer.SystemConfiguration.IBlock"></seealso>
    public class BlockWrapper : IBlock, ISubBlock, ISignalChainElement, IBlockWrapper, IModuleId, IAdapterPlugin, IDisplayItemEvent
    {
        /// <summary>
        /// The wrapped configuration; ModulePosition, Name, Id and the property nodes are all read
        /// through it.
        /// </summary>
        private readonly IHWObjectConfiguration block;
        /// <summary>
        /// Locked only by the Properties getter.
        /// </summary>
        private readonly object syncRoot = new object();
        private IDataDisplayVisitor displayVisitor;
        private readonly HWConfigCollection hwConfig;
        private IPort[] innerPorts;
        private readonly INameProvider nameProvider;
        private IPort[] outerPorts;
        private readonly ISignalFinder signalFinder;
        private readonly ISubBlock[] subBlocks;

        public event EventHandler BlockChanged;

        public event EventHandler<ModulePositionEventArgs> DataChanged;
        public event EventHandler RefreshDisplay;
        #region Constructors

        /// <summary>
        /// block is assigned before NameProviderFactory.Create runs because ModulePosition reads
        /// it. Objects that are not module configurations get DummySignalFinder and an empty
        /// sub-block array, so the port and sub-block members still return collections.
        /// </summary>
        internal BlockWrapper(IHWObjectConfiguration block, HWConfigCollection hwConfig)
        {
            this.block = block;
            this.hwConfig = hwConfig;
            var moduleConfiguration = block as IModuleConfiguration;
            if (moduleConfiguration != null)
            {
                signalFinder = new SignalFinder(moduleConfiguration);
                subBlocks = CreateSubBlocks(moduleConfiguration);
            }
            else
            {
                signalFinder = new DummySignalFinder();
                subBlocks = new ISubBlock[0];
            }
            nameProvider = NameProviderFactory.Create("", ModulePosition.ModuleType, "Block", this);
            if (nameProvider != null)
            {
                nameProvider.Changed += nameProvider_Changed;
            }
            var dataModelNode = DataDisplayVisitor.GetDataModelNode(block.ConfigData);
            if (dataModelNode != null)
            {
                // The handler stays subscribed for the lifetime of the data model node, and the
                // node holds a reference to this wrapper through it.
                dataModelNode.ActionEvent += CustomAction;
            }
        }

        [ActionAttribute(ActionTarget.Event)]
        private void CustomAction(object sender, ActionEventArgs e)
        {
            if (!e.GetType().FullName.Contains("Enable"))
            {
                return;
            }

            if (hwConfig == null)
            {
                return;
            }

            var hardwareObject = hwConfig.GetTopologyObject(ModulePosition);
            if (hardwareObject != null)
            {
                var node = sender as IWorkingNode;
                PsscDisplayVisitor.StartCustomAction(hardwareObject, node, e.ToString());

            }
        }
        #endregion Constructors

        /// <value>The arrangements.</value>
        public ICollection Arrangements
        {
            get
            {
                return null;
            }
        }

        /// <value>The block.</value>
        public IHWObjectConfiguration Block
        {
            get
            {
                return block;
            }
        }

        /// <value>The state of the block.</value>
        public BlockState BlockState
        {
            get
            {
                // Used is the default, and it changes to Unused both when no tree element exists
                // at this position and when the element is Disabled.
                BlockState blockState = BlockState.Used;

                var treeItem = hwConfig.GetTreeElement(this.ModulePosition);
                if (treeItem != null)
                {
                    if (treeItem.State == ItemState.Disabled)
                    {
                        blockState = BlockState.Unused;
                    }
                }
                else
                {
                    blockState = BlockState.Unused;
                }

                return blockState;
            }
        }

        /// <value>The type of the block.</value>
        public BlockType BlockType
        {
            get
            {
                return BlockType.Channel;
            }
        }

        /// <value>The component.</value>
        public ComponentType Component
        {
            get
            {
                return ComponentType.Hil;
            }
        }

        /// <value>The config data.</value>
        public IConsistentNode ConfigData
        {
            get
            {
                // Converts on every read, so each access yields the result of a fresh
                // TopologyWrapper.Convert call.
                return TopologyWrapper.Convert(Block.ConfigData);
            }
        }

        /// <value>The contexts.</value>
        public IDictionary<string, IConsistentElement> Contexts
        {
            get
            {
                return DisplayVisitor.GetContexts(this);
            }
        }

        /// <value>The display context.</value>
        public string DisplayContext
        {
            get
            {
                return DisplayVisitor.GetDisplayContext(this);
            }
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public string Id
        {
            get
            {
                return Block.ModulePosition.GetId();
            }
        }

        /// <value>The inner ports.</value>
        public ICollection InnerPorts
        {
            get
            {
                // Built once and cached, so pins added to the module later do not appear. Inner
                // ports are all pins except those of type "Connector", wrapped with the flag set
                // to true.
                if (innerPorts == null)
                {
                    List<IPort> list = new List<IPort>();
                    foreach (IModulePort port in signalFinder.CopyPinsExcludingTypes<IModulePort>(0, new string[] { "Connector" }))
                    {
                        list.Add(new ModulePortWrapper(port, this, true));
                    }
                    innerPorts = list.ToArray();
                }
                return innerPorts;
            }
        }

        /// <value>The name of the internal.</value>
        public string InternalName
        {
            get
            {
                // Returns the same value as Name; both read Block.Name.
                return Block.Name;
            }
        }

        /// <value>
        /// 	<c>true</c> if this instance is configurable; otherwise, <c>false</c>.
        /// </value>
        public bool IsConfigurable
        {
            get
            {
                return true;
            }
        }

        /// <value>
        /// 	<c>true</c> if this instance is deletable; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeletable
        {
            get
            {
                return true;
            }
        }

        /// <value>The layouts.</value>
        public IEnumerable<LayoutStruct> Layouts
        {
            get
            {
                return DisplayVisitor.GetLayouts(this);
            }
        }

        /// <value>The module position.</value>
        public ModulePosition ModulePosition
        {
            get
            {
                return Block.ModulePosition;
            }
        }

        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return Block.Name;
            }
        }

        /// <value>The outer ports.</value>
        public ICollection OuterPorts
        {
            get
            {
                // Cached like InnerPorts, but holds only the "Connector" pins, wrapped with the
                // flag set to false; together the two arrays split the module's pins.
                if (outerPorts == null)
                {
                    List<IPort> list = new List<IPort>();
                    foreach (IModulePort port in signalFinder.CopyPinsIncludingTypes<IModulePort>(0, new string[] { "Connector" }))
                    {
                        list.Add(new ModulePortWrapper(port, this, false));
                    }
                    outerPorts = list.ToArray();
                }
                return outerPorts;
            }
        }

        /// <value>The parent block.</value>
        public ISubBlock ParentBlock
        {
            get
            {
                return null;
            }
        }

        /// <value>The pre selection id.</value>
        public string PreSelectionId
        {
            get
            {
                return DisplayVisitor.GetPreSelectionId(this);
            }
        }

        /// <value>The properties.</value>
        public IConsistentNode Properties
        {
            get
            {
                // Serializes concurrent reads of the converted property node through syncRoot.
                lock (this.syncRoot)
                {
                    return TopologyWrapper.Convert(Block.Properties);
                }
            }
        }

        /// <value>The sub blocks.</value>
        public ICollection SubBlocks
        {
            get
            {
                // A new ArrayList copy on each call, so callers cannot replace entries in the
                // internal array.
                return new ArrayList(subBlocks);
            }
        }

        /// <value>The tree item.</value>
        public ITreeItem TreeItem
        {
            get
            {
                return hwConfig.GetTreeElement(block.ModulePosition);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get
            {
                return true;
            }
        }

        /// <param name="selectedItem">The selected item.</param>
        public bool CanConfigure(object selectedItem)
        {
            // Any selection other than null or this block answers false without asking the display
            // visitor.
            if (selectedItem != null && selectedItem != this)
            {
                return false;
            }
            return DisplayVisitor.CanConfigure(this);
        }

        /// <param name="status">The status.</param>
        public void OnConfigurationStatusChanged(torneTec.HostCoreServer.ConfigurationStatus status)
        {
            DisplayVisitor.OnConfigurationStatusChanged(status, ConfigData);
        }

        /// <param name="workingValue">The working value.</param>
        public void OnPropertyHide(IWorkingValue workingValue)
        {
            DisplayVisitor.OnPropertyHide(this, workingValue);
        }

        /// <param name="workingValue">The working value.</param>
        public void OnPropertyShow(IWorkingValue workingValue)
        {
            DisplayVisitor.OnPropertyShow(this, workingValue);
        }

        /// <param name="arrangement">The arrangement.</param>
        public int RemoveFromArrangement(IArrangement arrangement)
        {
            return 0;
        }

        /// <param name="selectedItem">The selected item.</param>
        /// <param name="preSelectionId">The pre selection id.</param>
        public bool TryGetPreSelectionId(object selectedItem, out string preSelectionId)
        {
            preSelectionId = null;
            return false;
        }

        #region Internal

        /// <summary>
        /// Created from the application's factory on first access, and PropertySetter then sets its
        /// "ConfigurationElement" to the wrapped block. Members that use it after that share the
        /// same instance.
        /// </summary>
        internal IDataDisplayVisitor DisplayVisitor
        {
            get
            {
                if (displayVisitor == null)
                {
                    displayVisitor = DisplayVisitorFactory.Get(hwConfig.Application);
                    PropertySetter.Set(displayVisitor, ParameterCreator.Create.Add("ConfigurationElement", this.block).Finish);
                }
                return displayVisitor;
            }
        }

        internal ISignalFinder SignalFinder
        {
            get
            {
                return signalFinder;
            }
        }

        /// <summary>
        /// Raises DataChanged with this block's current module position; nothing happens when there
        /// are no subscribers.
        /// </summary>
        internal void FireChangedEvent()
        {
            if (DataChanged != null)
            {
                DataChanged(this, new ModulePositionEventArgs(ModulePosition));
            }
        }

        /// <summary>
        /// Forwards name provider changes as BlockChanged with this wrapper as sender and the
        /// original event arguments.
        /// </summary>
        private void nameProvider_Changed(object sender, EventArgs e)
        {
            if (BlockChanged != null)
            {
                BlockChanged(this, e);
            }
        }

        #endregion Internal

        #region Private Members

        /// <summary>
        /// Builds one ModuleChannelWrapper per module channel in index order, so SubBlocks[i] wraps
        /// Channels[i].
        /// </summary>
        private ISubBlock[] CreateSubBlocks(IModuleConfiguration block)
        {
            var channels = new ISubBlock[block.Channels.Count];
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = new ModuleChannelWrapper(this, block.Channels[i]);
            }
            return channels;
        }
        #endregion Private Members
    }
}
